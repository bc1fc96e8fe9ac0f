/*
 * Checks how a TextMeshPro label renders Korean text. Korean renders at 0.85 of the English size:
 * 30.6 of 36 at the fixed size, and 17 of the 20 cap under auto sizing. The label's stored size
 * settings stay unchanged.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class FontTests
{
    [Theory]
    [InlineData("체력 회복", false, 30.6f)]
    [InlineData("Heal", false, 36f)]
    [InlineData("키", true, 17f)]
    [InlineData("K", true, 20f)]
    public void KoreanTextRendersReducedOnceAndKeepsItsSizes(string text, bool autoSizing, float rendered)
    {
        Host.Start();
        var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        label.enableAutoSizing = autoSizing;
        label.fontSizeMax = 20f;
        label.text = text;
        label.SetAllDirty();
        // The precision of 3 decimal places absorbs float rounding in the 0.85 product, for
        // example 36 × 0.85 = 30.6.
        Assert.Equal(rendered, label.renderedFontSize, 3);
        Assert.Equal((36f, 18f, 20f), (label.fontSize, label.fontSizeMin, label.fontSizeMax));
    }
}
