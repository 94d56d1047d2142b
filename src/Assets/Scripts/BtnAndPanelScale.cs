/*
 * Static DOTween helpers that animate UI transforms and images: an endless pulse, a pop-in, a
 * grow-and-fade flash, and a timed pop-up with a spinning background. Each one starts its tweens
 * and returns at once, so completion is reported only through the optional callback.
 */
using DG.Tweening;
using Utilities;
using UnityEngine;
using UnityEngine.UI;

public class BtnAndPanelScale {

    public static void TransDoScale(Transform transform)
    {
        // Two 0.5 s steps, up to 1.1 and back to 1, make a 1 s pulse; SetLoops(-1) repeats it
        // until the tween is killed.
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.5f));
        seq.Append(transform.DOScale(Vector3.one, 0.5f));
        seq.Play().SetLoops(-1);
    }

    public static void PanelDoScale(Transform transform)
    {
        transform.localScale = Vector3.zero;
        // OutBack overshoots past scale 1 before it settles.
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }


    public static void ImgScale(Image img, System.Action func = null)
    {
        img.color = Color.white;
        // White resets alpha to 1, so an image that was faded earlier shows again.
        img.transform.DOScale(new Vector3 (1.2f, 1.2f, 1.2f), 0.2f).OnComplete(() =>
        {
            // The fade and the shrink both run for 0.4 s in parallel, and only the shrink's
            // completion calls func.
            img.DOFade(0, 0.4f);

            img.transform.DOScale(Vector3.one, 0.4f).OnComplete(() =>
            {
               func?.Invoke();
            });
        });
    }

    public static void HairImgScale(Transform transform, System.Action func = null)
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        var tweenS = transform.DOScale(new Vector3 (1.5f, 1.5f, 1.5f), 0.5f).OnComplete(()=>
        {
        });
        // A child named "BG" is required; it turns 360° every 6 s until the final step kills the
        // spin.
        transform.Find("BG").transform.localRotation = Quaternion.identity;
        var tween = transform.Find("BG").transform.DORotate(new Vector3 (0, 0, 360), 6, RotateMode.FastBeyond360).SetLoops(-1);

        // At 0.4 s the grow to 1.5 is cut short and the scale settles to 1.2; one second later the
        // transform returns to the origin and shrinks to zero, about 2 s in all.
        MonoSingleton<Timer>.Instance.Delay(0.4f, () =>
        {
            tweenS.Kill();
            transform?.DOScale(new Vector3 (1.2f, 1.2f, 1.2f), 0.2f).OnComplete(() =>
            {
                MonoSingleton<Timer>.Instance.Delay(1, () =>
                    {
                        // If the transform was destroyed during the delay, Unity's null check
                        // stops here and func is never called.
                        if(transform == null)
                        {
                            return;
                        }
                        DOTween.To(() => transform.localPosition, (n) => transform.localPosition = n, Vector3.zero, 0.4f);
                        transform.DOScale(Vector3.zero, 0.4f).OnComplete(() =>
                        {
                            tween.Kill();
                            func?.Invoke();
                        });
                    }
                );
            });
        });
        
        // Runs alongside the scale and lifts the transform 100 units in 0.2 s.
        DOTween.To(() => transform.localPosition, (n) => transform.localPosition = n, new Vector3(0, 100, 0), 0.2f);
    }
}
