/*
 * Turns pointer hits on 3D objects into game actions, checked from Update each frame by a touch
 * path and a mouse path. Both cast a ray from the main camera through the pointer. Star and Heart
 * layer hits go to their Star_UI component, and objects named with the Hairdresser prefix advance
 * the barber tutorial. Only the mouse path also boosts barber speed while held, keeping that state
 * in hairdresser and _ctrl and undoing it on release or when the pointer leaves a hairdresser.
 */
using UnityEngine;
using Utilities;

public class RayFind : MonoBehaviour
{
    /// <summary>
    /// Hairdresser under the held mouse button; set on each boosted frame and cleared when the
    /// boost ends, so the slider is reset on the right one.
    /// </summary>
    private HairdresserBehaviour hairdresser;
    /// <summary>
    /// Particle controller created on the first boost and then reused; it is never set back to
    /// null, so once it exists the restore steps run on every frame without a boost.
    /// </summary>
    private ParticleCtrl _ctrl;
    // Update is called once per frame
    void Update()
    {
        FindStar();
        FindStarTest();
    }
    private void FindStar()
    {
        // Runs only while more than one touch is down, and only on the frame the first touch
        // begins, so holding does not repeat the action.
        if (Input.touchCount >1)
        {
            TouchPhase touchphase = Input.GetTouch(0).phase;
            if (touchphase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 2000))
                {
                    Debug.Log(hit.transform.name);
                    if (hit.transform != null)
                    {
                        // Star and Heart objects both carry Star_UI; the flag picks the star or
                        // heart icon, and CreatImg destroys the hit object.
                        if (hit.transform.gameObject.layer== LayerMask.NameToLayer("Star"))
                            {
                            hit.transform.gameObject.GetComponent<Star_UI>().CreatImg(true);
                        }
                        else if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Heart"))
                        {
                            hit.transform.gameObject.GetComponent<Star_UI>().CreatImg(false);
                        }
					else if (hit.transform.gameObject.name.StartsWith("Hairdresser"))
					{
						// In the touch path a hairdresser tap only ends the BarberSpeedUp tutorial
						// step; it never boosts speed.
						if(MonoSingleton<GameFlowManager>.Instance.Data.TeachType== TeachType.BarberSpeedUp)
						{
							
							MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.Default;
							if (MonoSingleton<MaskManager>.Instance.Finger != null)
							{

								Destroy(MonoSingleton<MaskManager>.Instance.Finger);
								// TeachType was just set to Default, so this fires only if it
								// becomes PublicitySpeedUp within the 0.5-second delay and no
								// finger exists by then.
								MonoSingleton<Utilities.Timer>.Instance.Delay(0.5f, () =>
								{
									if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.PublicitySpeedUp && MonoSingleton<MaskManager>.Instance.Finger == null)
									{
										GameObject addClientSpeed = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "ClientSpeedBtn_U");
										Vector2 offset = Vector2.zero;
										string text = "升级加快客流量，让更多的客人爱上我们的店！";
										// Points the mask and prompt at the main panel's client
										// speed button, then reports tutorial step 4 for this
										// device.
										MonoSingleton<MaskManager>.Instance.ShowMask(addClientSpeed.transform.position, offset, text, true);
										MonoSingleton<MaskManager>.Instance.CreateFinger(Vector3.zero, false, true);
										MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 4);
									}
								});
							}
							MonoSingleton<MaskManager>.Instance.HideMask();
						}

					}
                        Debug.Log("碰撞对象: " + hit.collider.name);
                        Debug.DrawLine(ray.origin, hit.point, Color.red);
                    }
                }
            }
    }
}
    private void FindStarTest()
    {
        // GetMouseButton is true on every held frame, so this path repeats while held, unlike the
        // touch path.
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000))
            {
                if (hit.transform != null)
                {
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Star"))
                    {
                        hit.transform.gameObject.GetComponent<Star_UI>().CreatImg(true);
                    }
                    else if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Heart"))
                    {
                        hit.transform.gameObject.GetComponent<Star_UI>().CreatImg(false);
                    }
                    else if (hit.transform.gameObject.name.StartsWith("Hairdresser"))
                    {
                        // Same tutorial hand-off as the touch path, but the mask is hidden first
                        // and the follow-up waits 1 second.
                        if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.BarberSpeedUp)
                        {
                            MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.Default;
                            MonoSingleton<MaskManager>.Instance.HideMask();
                            if (MonoSingleton<MaskManager>.Instance.Finger != null)
                            {

                                Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                                MonoSingleton<Utilities.Timer>.Instance.Delay(1f, () =>
                                {
                                    if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.PublicitySpeedUp && MonoSingleton<MaskManager>.Instance.Finger == null)
                                    {
                                        GameObject addClientSpeed = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "ClientSpeedBtn_U");
                                        Vector2 offset = Vector2.zero;
                                        string text = "升级加快客流量，让更多的客人爱上我们的店！";
                                        MonoSingleton<MaskManager>.Instance.ShowMask(addClientSpeed.transform.position, offset, text, true);
                                        MonoSingleton<MaskManager>.Instance.CreateFinger(Vector3.zero, false, true);
                                        MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 4);
                                    }
                                });
                            }
                        }
                        // Set from the stored original on every frame, so holding doubles the
                        // speed once rather than compounding: an original of 1.5 gives 3, never 6.
                        float originalSpeed = MonoSingleton<GameFlowManager>.Instance.OriginalBarberSpeed;
                        MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed = originalSpeed * 2f;
                        // The first boost spawns the particle at the collider; later boosts move
                        // the same particle to the hairdresser's Body and replay it.
                        if (_ctrl == null)
                        {
                            hairdresser = hit.collider.gameObject.GetComponent<HairdresserBehaviour>();

                                _ctrl = MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.SpeedUp, hit.collider.transform.position);
                            
                        }
                        else
                        {
                            hairdresser = hit.collider.gameObject.GetComponent<HairdresserBehaviour>();
                            _ctrl.transform.position = hairdresser.Body.position;
                            _ctrl.PlayParticle();
                        }
                    
                        hairdresser?.MoveSlider();
                    
                }
                Debug.Log("碰撞对象: " + hit.collider.name);
                Debug.DrawLine(ray.origin, hit.point, Color.red);
            }
            }
            // A missed raycast leaves hit with a null transform, so moving off every collider also
            // ends the boost.
            if (hit.transform == null || !hit.transform.gameObject.name.StartsWith("Hairdresser"))//没有碰到理发师
            {
                if (_ctrl != null)
                {
                    _ctrl.StopParticle();
                    hairdresser?.MoveSlideOriginal();
                    hairdresser = null;
                    MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed = MonoSingleton<GameFlowManager>.Instance.OriginalBarberSpeed;
                }
            }
        }
        else
        {
            // Releasing the button undoes the boost: particle stopped, slider returned, speed
            // reset to the stored original.
            if (_ctrl != null)
            {
                _ctrl.StopParticle();
                hairdresser?.MoveSlideOriginal();
                hairdresser = null;
                MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed = MonoSingleton<GameFlowManager>.Instance.OriginalBarberSpeed;
            }
        }
    }

    private void CreatCollect()
    {
    }
}
