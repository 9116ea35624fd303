using UnityEngine;

using Beebyte.Obfuscator;

/// <summary>
/// Prompt to update the app, either optional with a later choice or mandatory.
/// </summary>
public class UpdateAppPanel : BasePanel
{
	#region Public Scene References

	// stuff in here is intended to be public
	// if you need to add a reference through the editor, do it here
	// if you need a public getter/setter or member function, do it at the very bottom

	public GameObject choiceSection;
	public GameObject mandatorySection;

	public UIButton laterButton;
	public UIButton updateButton;
	public UIButton updateMandatoryButton;
	#endregion

	#region Public Interface

	public static UpdateAppPanel Create()
	{
		return PanelHelper.Create<UpdateAppPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	/// <summary>
	/// Instantiates the click listener. Details to be set in Awake()
	/// </summary>
	/// <returns>The click listener.</returns>
	public ClickListener CreateClicklistener()
	{
		ClickListener click = new ClickListener();
		click.Attach(laterButton);
		click.Attach(updateButton);
		click.Attach(updateMandatoryButton);

		return click;
	}

	/// <summary>
	/// Exactly one section is visible; with no argument the prompt is mandatory and offers no later
	/// option.
	/// </summary>
	public void Init(bool isMandatory = true)
	{
		choiceSection.SetActive(!isMandatory);
		mandatorySection.SetActive(isMandatory);
	}
	#endregion
}
