/*
 * Turns the reward disc into a slot reel. SpinTheWheel tweens the vertical offset of a half-height
 * texture window that both images share. While the tween value is below 0.8 the blurred copy shows
 * instead of the sharp one, and when the target is zero the frame glow lights at the end.
 */
using System;
using UnityEngine;

public class Component_NGUI_LiveEvent_RewardDisc_Slot : Component_NGUI_LiveEvent_RewardDisc
{
    public GameObject FrameGlow;
    public UITexture BlurredNumbers;
    public UITexture UnblurredImage;

    void Start()
    {
        FrameGlow.gameObject.SetActive(false);

        SetWheel(0.5f);
        UnblurredImage.gameObject.SetActive(true);
        BlurredNumbers.gameObject.SetActive(false);
    }

    void SetWheel(float value)
    {
        UnblurredImage.uvRect = new Rect(0, value, 1, .5f);
        BlurredNumbers.uvRect = new Rect(0, value, 1, .5f);
    }

    public void SpinTheWheel(int targetNumber, Action onSpinComplete = null, int slotIndex = 0)
    {
        FrameGlow.gameObject.SetActive(false);
        // Zero and non-zero targets stop 0.5 apart, which is exactly one window height.
        float target_y = targetNumber != 0 ? 5.5f : 5;

        // Duration grows with slotIndex so the reels stop in order: index 2 runs 1.2 + 0.4 = 1.6 s
        // plus up to 0.1 s of random time.
        LeanTween.value(gameObject, 0, 1, 1.2f + (slotIndex * (.2f)) + UnityEngine.Random.Range(0, .1f)).setOnUpdate(value =>
        {
            SetWheel(value * target_y);

            if (value < .8f)
            {
                UnblurredImage.gameObject.SetActive(false);
                BlurredNumbers.gameObject.SetActive(true);
            }
            else
            {
                UnblurredImage.gameObject.SetActive(true);
                BlurredNumbers.gameObject.SetActive(false);
            }
        }).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
        {
            FrameGlow.gameObject.SetActive(targetNumber == 0);
            if (onSpinComplete != null) onSpinComplete();
        });
    }
}
