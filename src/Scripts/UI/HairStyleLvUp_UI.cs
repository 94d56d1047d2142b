/*
 * Builds the list of hairstyle buttons under this transform from the saved HairStyleInfos. It
 * hands CreatHairStyle and UpdateData to GameFlowManager as callbacks. CreatHairStyle reads the
 * level cap and image interval that UpdateData sets to choose each button's starting sprite.
 */
using UnityEngine;
using Game.Play;
using Utilities;

/// <summary>
/// 用于显示所有发型的UI
/// </summary>
public class HairStyleLvUp_UI : MonoBehaviour
{
    /// <summary>
    /// 当前的发型
    /// </summary>
   
    [SerializeField] private Sprite[] _hairImg;
    /// <summary>
    /// A copy of the data entries, rebuilt on every CreatHairStyle call.
    /// </summary>
    HairStyleInfo[] HairStyleInfo;

    private int _highestLevel = -1; //最高解锁等级
    private float _remainder = -1; //发型的解锁间隔
    private void Awake()
    {
        MonoSingleton<GameFlowManager>.Instance.UpdateHairStyle = CreatHairStyle;
    }

    private void Start()
    {
        MonoSingleton<GameFlowManager>.Instance.UpdateHairData = UpdateData;
       
    }

    private void UpdateData()
    {
        if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 0)
        {
            _highestLevel = 58;
            _remainder = 12f;
        }
        else
        {
            _highestLevel = 28;
            _remainder = 6f;
        }
    }
    /// <summary>
    /// 生成图标
    /// </summary>
    public void CreatHairStyle()
    {
        //清空所有元素
        if (transform.childCount != 0)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every old button is removed.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        var HairStyleInfos = MonoSingleton<GameFlowManager>.Instance.Data.HairStyleInfos;

        HairStyleInfo = new HairStyleInfo[HairStyleInfos.Count];
        for (int i = 0; i < HairStyleInfo.Length; i++)
        {
            HairStyleInfo[i] = MonoSingleton<GameFlowManager>.Instance.Data.HairStyleInfos[i];
}




    for (int i = 0; i < HairStyleInfos.Count; i++)
        {
            //生成图片

            var go = Instantiate(
            Resources.Load("UI/HairStyleBtn"), transform) as GameObject;

            var hairStyle_UI = go.GetComponent<HairStyleInfo_UI>();
            // StyleInfo and Parent are set before the new button's Start runs, and Start reads
            // them.
            hairStyle_UI.StyleInfo = HairStyleInfos[i];
            string tempStr = "";

            // Same key rule as HairStyleInfo_UI.ChangeHairImg: suffix floor((level+2)/_remainder),
            // or 5 at the cap.
            tempStr = string.Format("stage{0}_0{1}_{2}", MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1, (int)hairStyle_UI.StyleInfo.Type + 1, Mathf.Floor((hairStyle_UI.StyleInfo.StyleLevel + 2) / _remainder));

            if (hairStyle_UI.StyleInfo.StyleLevel == _highestLevel)
            {
                tempStr = string.Format("stage{0}_0{1}_5", MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1, (int)hairStyle_UI.StyleInfo.Type + 1);
            }
            
            //判断当前精灵图是否包含在资源中，否则返回第一张默认图片
            if (!MonoSingleton<GameFlowManager>.Instance.HairSprites.ContainsKey(tempStr))
            {
                // A key missing from HairSprites falls back to "stage1_01_0".
                tempStr = "stage1_01_0";
            }

            //当前精灵图不为空
            if (MonoSingleton<GameFlowManager>.Instance.HairSprites[tempStr] != null)
            {
                hairStyle_UI.Image.sprite = MonoSingleton<GameFlowManager>.Instance.HairSprites[tempStr];
            }
            hairStyle_UI.Parent = this;
            HairStyleInfo[i] = hairStyle_UI.StyleInfo;
        }
    }

}
