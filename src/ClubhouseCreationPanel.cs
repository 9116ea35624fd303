/*
 * Runs the club creation form: a name and message input, public and private toggles, a logo button
 * and a create button whose state follows the name. Create fills both price labels from the
 * clubhouse creation price and sets the placeholder name. ChangeCreationState allows creation only
 * when the typed name is neither empty nor the placeholder, and it animates the create button only
 * when that state actually changes. ClubhouseCreated adds the success prefab and then waits a
 * short time.
 */
using UnityEngine;
using System.Collections;

public class ClubhouseCreationPanel : BasePanel
{
	#region Prefabs

	[Header("Prefabs")]
	public GameObject		clubhouseCreatedPrefab;

	#endregion

	#region Toggles

	[Header("Toggles")]
	public UIToggle			publicClubToggle;
	public UIToggle			privateClubToggle;

	#endregion

	#region Inputs

	[Header("Inputs")]
	public UIInput			nameInput;
	public UIInput			messageInput;

	#endregion

	#region Buttons

	[Header("Buttons")]
	public UIButton			nameEditButton;
	public UIButton			messageEditButton;
	public UIButton			changeLogoButton;
	public UIButton			createButton;

	#endregion

	#region Labels

	[Header("Labels")]
	public UILabel			creationCost;
	public UILabel			creationCostOnButton;

	#endregion

	#region Textures

	[Header("Textures")]
	public TeamLogoTexture	teamLogoTexture;

	#endregion

	#region Tweens

	[Header("Tweens")]
	public UIPlayTween		playTween;

	#endregion

	public int		createButtonTweenGroup			= 50;

	/// <summary>
	/// Tracks whether the create button was last animated into its allowed state, so repeated calls
	/// in the same state do not replay the tween.
	/// </summary>
	private bool	canCreate;

	public ClubhouseCreationPanel()
	{
	}

	public static ClubhouseCreationPanel Create()
	{
		ClubhouseCreationPanel	panel = PanelHelper.Create<ClubhouseCreationPanel>( UIRoot.Scaling.ConstrainedOnMobiles );
		string					priceString = ClubhouseLogic.ClubhouseCreationPrice.ToString();

		panel.creationCostOnButton.text = panel.creationCost.text = priceString;

		panel.nameInput.defaultText		= StringTable.GetExpandedString( "clubhouse.defaultClubhouseName" );
		panel.nameInput.defaultColor	= Color.white;

		return panel;
	}

	public ClickListener CreateClicklistener()
	{
		ClickListener clickListener = new ClickListener();
		
		clickListener.Attach( nameEditButton );
		clickListener.Attach( messageEditButton );
		clickListener.Attach( changeLogoButton );
		clickListener.Attach( createButton );

		return clickListener;
	}

	public void EditClubhouseName() 
	{			
		nameInput.isSelected = true;
	}

	public void EditClubhouseMessage()
	{
		messageInput.isSelected = true;
	}

	public void ChangeCreationState()
	{
		// Typing the placeholder text itself counts the same as an empty name.
		if( !string.IsNullOrEmpty( nameInput.value ) && nameInput.value != nameInput.defaultText)
		{
			AllowCreate();
		}
		else
		{
			DisallowCreate();
		}
	}

	public void AllowCreate()
	{
		if( canCreate ) return;

		StartCoroutine( AnimateCreateButton( AnimationOrTween.Direction.Forward ) );
		canCreate = true;
	}

	public void DisallowCreate()
	{
		if( !canCreate ) return;

		StartCoroutine( AnimateCreateButton( AnimationOrTween.Direction.Reverse ) );
		canCreate = false;
	}

	public IEnumerator ClubhouseCreated()
	{
		NGUITools.AddChild( gameObject, clubhouseCreatedPrefab );

		// Gives the caller a fixed 1.5 seconds before it goes on.
		yield return new WaitForSeconds( 1.5f );
	}
	
	private IEnumerator AnimateCreateButton( AnimationOrTween.Direction direction )
	{
		// The button stays disabled for the whole tween, in either direction, so it cannot be
		// pressed mid-animation.
		createButton.isEnabled = false;

		yield return StartCoroutine( PlayTweenHelper.PlayTweenAndWaitForFinish( playTween, createButtonTweenGroup, direction ) );

		createButton.isEnabled = true;
	}
}
