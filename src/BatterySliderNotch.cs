/*
 * Maps a seven-position slider to fixed settings: each notch pairs a slider value from 0 to 1 with
 * a target frame rate from 30 to 60 in steps of 5, plus two bar strings whose lengths move in
 * opposite directions (17 down to 5 and 5 up to 17). The static constructor checks the list size
 * against the notch constant. Lookup compares a slider value against each notch within a small
 * tolerance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatterySliderNotch
{
    public const float k_TOLERANCE = 0.0001f;

    public const int k_SLIDER_NOTCH_COUNT = 7;
    /// <summary>
    /// With seven notches the step is 1/6 (about 0.1667), so notch i sits at i/6 and the last notch
    /// lands on 1.
    /// </summary>
    public const float k_SLIDER_STEP = 1f / (float)(k_SLIDER_NOTCH_COUNT - 1);

    public float ApproximateSliderValue;
    public int FPS_Target;
    public string BatteryLabelFill;
    public string FPSLabelFill;

    public static List<BatterySliderNotch> Notches = new List<BatterySliderNotch>()
    {
        new BatterySliderNotch(0f, 30,17,5),
        new BatterySliderNotch(k_SLIDER_STEP, 35, 15,7),
        new BatterySliderNotch(2f * k_SLIDER_STEP, 40, 13,9),
        new BatterySliderNotch(3f * k_SLIDER_STEP, 45, 11,11),
        new BatterySliderNotch(4f * k_SLIDER_STEP, 50, 9,13),
        new BatterySliderNotch(5f * k_SLIDER_STEP, 55, 7,15),
        new BatterySliderNotch(6f * k_SLIDER_STEP, 60, 5,17),
    };

    static BatterySliderNotch()
    {
        // Guards against the notch constant and the list drifting apart when one of them is
        // edited.
        if (Notches.Count != k_SLIDER_NOTCH_COUNT)
            GuiManager.ErrorMessage("Battery Slider Notch Count does not equal the size of the Notch list: "
                + k_SLIDER_NOTCH_COUNT + " vs. " + Notches.Count);
    }

    public BatterySliderNotch(float approximateSliderValue, int targetFPS, int batteryFillCount, int fpsFillCount)
    {
        this.ApproximateSliderValue = approximateSliderValue;
        this.FPS_Target = targetFPS;
        this.BatteryLabelFill = GetLabelFillString(batteryFillCount);
        this.FPSLabelFill = GetLabelFillString(fpsFillCount);
    }

    string GetLabelFillString(int fillCount)
    {
        string retVal = string.Empty;

        // Builds a bar of repeated "I" characters; a fill count of zero or less gives an empty
        // string.
        for (int i = 0; i < fillCount; i++)
            retVal += "I";

        return retVal;
    }

    static public BatterySliderNotch GetNotchForSliderValue(float sliderValue)
    {
        foreach (var batteryNotch in BatterySliderNotch.Notches)
        {
            // A value must land within 0.0001 of a notch. For example, 0.5 matches 3 times the
            // step, while 0.4 matches nothing.
            if (Mathf.Abs(sliderValue - batteryNotch.ApproximateSliderValue) < k_TOLERANCE)
                return batteryNotch;
        }
        GuiManager.ErrorMessage("Could not find a matching BatterySliderNotch for slider value: " + sliderValue);
        // When nothing matches, reports the error and falls back to the last notch, the 60 FPS
        // setting.
        return BatterySliderNotch.Notches[BatterySliderNotch.Notches.Count - 1];
    }
}
