/*
 * Serializable data for showing one player attribute: level and points, name, description, tier
 * sprite and text, slider value and color.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAttribute
{
    public int attributeLevel = 0;
    public int attributeMaxLevel = 0;
    public int attributeCurrentPoints = 0;
    public int attributeUpperPoints = 0;
    public string attributeName;
    public string attributeDescription;
    public string attributeProgressSummary;
    public string attributeIconName;
    public string tierSpriteName;
    public string tierString;
    public float atrributeSliderValue = 0f;
    public Color atrributeColor;
}
