/*
 * Defines a color tint made of a color string and an alpha, and a gradient built from three tints.
 * It also holds the content of a login prompt: headings, colors, an asset, a discount, a timed
 * window, a deep link and items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Baseball.DAO.Results;

public class ColorTint
{
    public string color;
    public float alpha;

    public ColorTint()
    {
    }

    public ColorTint(string color, float alpha)
    {
        this.color = color;
        this.alpha = alpha;
    }
}

public class DynamicGradient
{
    public ColorTint main;
    public ColorTint gradientTop;
    public ColorTint gradientBottom;
}

public class LoginPromptResult : BaseResult
{
	public string title;
	public string subheading1;
	public string subheading2;
	public string subheading3;
	public string headerColor;
	public string assetUrl;
	public string discountColor;
	/// <summary>
	/// Unlike the delta-based results, startsOn and endsOn are stored as absolute DateTime values.
	/// </summary>
	public DateTime startsOn;
	public DateTime endsOn;
	public float discount;
	public bool showTimer;
	public string linkText;
	public ClientDeepLink link;
	public List<PromptItem> items;
	public Gradients gradients;
}
