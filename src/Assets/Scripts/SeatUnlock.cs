/*
 * Unlock button for a seat: a click runs the assigned Onclick, saves, and reports the unlocked
 * position. The BtnState event from GameFlowManager makes it re-check affordability and tint its
 * first child.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class SeatUnlock : MonoBehaviour
{
	[SerializeField] private Text _text;
	public System.Action Onclick;

	private void Awake()
	{
		GetComponent<Button>().onClick.AddListener(() =>
		{
			// Invoked without a null check, so Onclick must be assigned before the first click.
			Onclick();
			MonoSingleton<DataManager>.Instance.SaveData();
			MonoSingleton<Game.Play.Umeng>.Instance.UnlockPosLv(SystemInfo.deviceUniqueIdentifier, MonoSingleton<GameFlowManager>.Instance.CalculatePos());
		});
		MonoSingleton<GameFlowManager>.Instance.BtnState += BtnState;

	}
	private void OnDestroy()
	{
		MonoSingleton<GameFlowManager>.Instance.BtnState -= BtnState;
	}
	public void ShowPrice(string price)
	{
		_text.text = price;
	}
	/// <summary>
	/// Last price given to JurgeBtnState, kept so that BtnState events can re-check it without
	/// being passed a price.
	/// </summary>
	string SeatPrice = "111";
	private void BtnState()
	{
		if (transform != null)
		{
			JurgeBtnState(SeatPrice);
		}
	}
	public void JurgeBtnState(string price)
	{
		if (price.Equals(""))
		{
			return;
		}
		SeatPrice = price;
		// Both amounts are decimal strings parsed as BigInteger; for example, a price of 500 and
		// money of 1200 give the affordable tint 1.
		var t1 = BigInteger.Parse(price);
		var t2 = BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Money);
		if (t1 <= t2)
		{
			if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.UnlockSeat && MonoSingleton<MaskManager>.Instance.Finger == null)
			{
				

				MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.Default;
				MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 5);
			}
			MyTools.ChangeColor.ChangeWidgetColor(transform.GetChild(0).GetComponent<Image>(), 1);
		}
		else
		{
			MyTools.ChangeColor.ChangeWidgetColor(transform.GetChild(0).GetComponent<Image>(), 0);
		}
	}
}
