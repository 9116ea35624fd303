/*
 * Binds a PlayerAttribute's level, color, icon, name and progress into NGUI widgets wired up in
 * the Unity inspector. Attribute.Init fills the base widgets and skips any that are unassigned. It
 * then calls the virtual AttribInit hook so each subclass writes its extra widgets after the
 * shared ones. TitleAttribute adds a title, and ProgressAttribute adds progress text and a slider.
 * MaxedAttribute fills a detailed panel and has methods that switch its sections for the maxed,
 * max-rank and hidden-description states.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity edit these widget references as a nested field of a component in the
/// inspector.
/// </summary>
[System.Serializable]
public class Attribute
{
	/// <summary>
	/// When true, the value label, and the title in TitleAttribute, take the attribute color; the
	/// color sprite and sliders are tinted either way.
	/// </summary>
	public bool colorLabels = false;
	public UILabel attributeValue;
	public UISprite icon;
	public UISprite attributeColor;

	public void Init(PlayerAttribute playerAttribute)
	{
		if(attributeValue != null){
			if(colorLabels){
				attributeValue.color = playerAttribute.atrributeColor;
			}
			attributeValue.text = playerAttribute.attributeLevel.ToString();
		}

		if(attributeColor != null){
			attributeColor.color = playerAttribute.atrributeColor;
		}

		if(icon != null){
			icon.spriteName = playerAttribute.attributeIconName;
		}

		// Runs last, so a subclass that writes a widget also set above has the final say.
		AttribInit(playerAttribute);
	}

	// this function is meant to be overloaded as needed for add additional specific attribute information
	protected virtual void AttribInit(PlayerAttribute playerAttribute)
	{
		
	}

}

[System.Serializable]
public class TitleAttribute : Attribute
{
	public UILabel title;

	protected override void AttribInit(PlayerAttribute playerAttribute)
	{
		if(title != null){
			if(colorLabels){
				title.color = playerAttribute.atrributeColor;
			}
			// Written whether or not colorLabels is set; only the color depends on it.
			title.text = playerAttribute.attributeName;
		}
	}
}

[System.Serializable]
public class ProgressAttribute : Attribute
{
	public UILabel maxedProgressLabel;
	public UILabel attributeProgress;
	public UISlider attributeProgressSlider;

	protected override void AttribInit(PlayerAttribute playerAttribute)
	{
		if(attributeProgress != null){
			attributeProgress.text = playerAttribute.attributeProgressSummary;
		}

		if(attributeProgressSlider != null){
			attributeProgressSlider.value = playerAttribute.atrributeSliderValue;
			attributeProgressSlider.foregroundWidget.color = playerAttribute.atrributeColor;
		}

		// Tests equality only: level 10 of max 10 shows the label, and this code only ever
		// switches it on, never off.
		if(maxedProgressLabel != null && playerAttribute.attributeLevel == playerAttribute.attributeMaxLevel){
			maxedProgressLabel.gameObject.SetActive(true);
		}
	}

}

[System.Serializable]

public class MaxedAttribute: Attribute{

	public GameObject content;
	public GameObject maxedContent;
	public GameObject maxedBar;
	public GameObject descriptionSection;

	public UILabel attributeProgress;
	public UISlider attributeProgressSlider;
	public UISlider attributeProgressSliderLight;

	public UILabel title;

	public UILabel description;
	public UILabel stats;
	public UILabel tier;
	public UILabel detailsProgress;
	public UILabel detailsCurrentValue;
	public UILabel detailsMaxValue;
	public UISlider detailsProgressSlider;

	public GameObject maxValueWarning;
	public UILabel maxValueLabel;
	public TweenColor maxValueColorTween;

	public GameObject disableForMaxRank;

	public UISprite tierSprite;

	public ParticleSystem levelUpParticleFx;

	public UIPlayTween closeDetailsTween;

	protected override void AttribInit(PlayerAttribute playerAttribute)
	{
		if(attributeProgress != null){
			attributeProgress.text = playerAttribute.attributeProgressSummary;
			attributeProgress.gameObject.SetActive(true);
		}

		if(attributeProgressSlider != null){
			attributeProgressSlider.value = playerAttribute.atrributeSliderValue;
			attributeProgressSlider.foregroundWidget.color = playerAttribute.atrributeColor;
		}
		if(attributeProgressSliderLight != null){
			attributeProgressSliderLight.value = playerAttribute.atrributeSliderValue;
			attributeProgressSliderLight.foregroundWidget.color = playerAttribute.atrributeColor;
		}
		if(detailsProgress!=null){
			detailsProgress.text = playerAttribute.attributeProgressSummary;
		}
		if(detailsCurrentValue!=null){
			detailsCurrentValue.text = playerAttribute.attributeLevel.ToString();
			detailsCurrentValue.color = playerAttribute.atrributeColor;
		}
		if(detailsMaxValue!=null){
			// Prefixed with a slash, so a max of 10 shows as "/10".
			detailsMaxValue.text = "/" + playerAttribute.attributeMaxLevel.ToString();
			detailsMaxValue.color = playerAttribute.atrributeColor;
		}
		if(detailsProgressSlider != null){
			detailsProgressSlider.value = playerAttribute.atrributeSliderValue;
			detailsProgressSlider.foregroundWidget.color = playerAttribute.atrributeColor;
		}

		// Fires only when the level is exactly one short of max; level 9 of 10 shows the warning
		// and "/10". maxValueLabel must be assigned whenever maxValueWarning is.
		if(maxValueWarning != null && playerAttribute.attributeMaxLevel - playerAttribute.attributeLevel == 1){
			maxValueWarning.SetActive(true);
			maxValueLabel.text = "/" + playerAttribute.attributeMaxLevel.ToString();
			if(maxValueColorTween != null){
				maxValueColorTween.Play(true);
			}
		}

		// From here on nothing is null-checked, so icon, attributeProgressSlider, description,
		// stats, title, tierSprite, tier and levelUpParticleFx must all be assigned or this
		// throws.
		icon.spriteName = playerAttribute.attributeIconName;   	

		attributeProgressSlider.foregroundWidget.color = playerAttribute.atrributeColor; 

		description.color = playerAttribute.atrributeColor; 
		description.text = playerAttribute.attributeDescription;

		// Current and upper points of 120 and 200 give "120 / 200".
		stats.text = string.Format("{0} / {1}",playerAttribute.attributeCurrentPoints ,playerAttribute.attributeUpperPoints);

		title.color = playerAttribute.atrributeColor;
		title.text = playerAttribute.attributeName;

		tierSprite.spriteName = playerAttribute.tierSpriteName;
		tier.text = playerAttribute.tierString;

		// Passing true includes inactive child systems, so effects that are disabled now still
		// carry the color once they are enabled.
		foreach(ParticleSystem p in levelUpParticleFx.GetComponentsInChildren<ParticleSystem>(true)){
			p.startColor = playerAttribute.atrributeColor;
		}
	}

	/// <summary>
	/// Swaps the normal content for the maxed views; no method here swaps them back.
	/// </summary>
	public void SetMaxed(){
		content.SetActive(false);
		maxedContent.SetActive(true);
		maxedBar.SetActive(true);
	}

	public void SetMaxRank()
	{
		// One-way switch; this class never reactivates the object.
		disableForMaxRank.SetActive(false);
	}

	public void HideDescription()
	{
		descriptionSection.SetActive(false);
	}
}
