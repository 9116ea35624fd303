/*
 * Popup definitions read from XML. A popup can name another popup as its template through ref and
 * then patch chosen fields with override entries. Enum and color fields are XmlIgnore and are read
 * and written through string properties that parse on set; colors are given by name through the
 * static colorsDictionary or as numeric text. Named colors resolve only after a GenericPopupConfig
 * constructor has filled that dictionary. ResolveReferences replaces each popup that has a ref
 * with a merged copy, and FindPopup matches hashed ids against the static Instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("genericPopupConfig")]
public class GenericPopupConfig
{
	public static GenericPopupConfig Instance { get; set; }

	/// <summary>
	/// These defaults are the fallback for color text that fails to resolve: white for title,
	/// message and button text, and black for the subtitle.
	/// </summary>
	public static Color DefaultTitleColor
	{
		get { return Color.white; }
	}

	public static Color DefaultSubtitleColor
	{
		get { return Color.black; }
	}

	public static Color DefaultMessageColor
	{
		get { return Color.white; }
	}

	public static Color DefaultButtonTextColor
	{
		get { return Color.white; }
	}

	#region Typed XML Elements

	/// <summary>
	/// ResolveReferences rewrites entries of this array in place, and FindPopup scans it in order.
	/// </summary>
	[XmlArray("popups")]
	[XmlArrayItem("popup")]
	public Popup[] popups;

	public enum PopupAction
	{
		Default,
		//OK, Close, Uninstall, etc.
		Accept,
		//this is for any sort of case where someone accepts something, like redemption code or whatever
		Cancel,
		//Stop, Cancel, etc.
		TryAgain
		//Retry, Try Again, Refresh, etc.
	}

	/// <summary>
	/// A button with a label, an action and a text color; the action and the color are stored typed
	/// and pass through string properties for XML.
	/// </summary>
	public class PopupButton
	{
		#region Constructors

		public PopupButton()
		{
			label = string.Empty;
			action = PopupAction.Default;
			textColor = Color.white;
		}

		public PopupButton( string label, PopupAction action )
		{
			this.label = label;
			this.action = action;
			textColor = Color.white;
		}

		#endregion

		#region Typed XML Elements

		[XmlElement( "label" )]
		public string label;

		[XmlIgnore]
		public PopupAction action;

		[XmlElement( "action" )]
		public string actionString
		{
			get { return action.ToString(); }
			// Parsing ignores case, so "accept" sets Accept; text that names no member makes
			// Enum.Parse throw.
			set { action = (PopupAction)Enum.Parse( typeof( PopupAction ), value, true ); }
		}

		[XmlIgnore]
		public Color textColor;

		[XmlElement( "textColor" )]
		public string textColorString
		{
			get { return XmlHelper.ConvertToString( textColor ); }
			// Unknown color names fall back to white through DefaultButtonTextColor.
			set { textColor = FindColor( value, DefaultButtonTextColor ); }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Builds a separate button so that override edits on a merged popup leave the template's
		/// buttons unchanged. The label must not be null, or ToCharArray throws.
		/// </summary>
		public PopupButton Clone()
		{
			var cloner = new PopupButton();
			cloner.label = new string( label.ToCharArray() );
			cloner.textColor = new Color( textColor.r, textColor.g, textColor.b, textColor.a );
			cloner.action = action;
			return cloner;
		}

		#endregion
	}

	/// <summary>
	/// One popup: ref names a template whose content it takes, and overrides lists the edits
	/// applied on top of that template.
	/// </summary>
	public class Popup
	{
		#region Constructors

		public Popup()
		{
			reference = string.Empty;
			title = string.Empty;
			message = string.Empty;
			subtitle = string.Empty;
			enableCloseButton = false;
			style = Style.Default;
			titleColor = DefaultTitleColor;
			subtitleColor = DefaultSubtitleColor;
			messageColor = DefaultMessageColor;
		}

		#endregion

		#region Typed XML Elements

		[XmlAttribute( "ref" )]
		public string reference;

		//handled by id in idString, hashed when read in
		[XmlAttribute( "id" )]
		public string idString
		{
			get { return name; }
			// Setting the id text also stores its GetHashCode, and FindPopup compares that hash
			// rather than the text.
			set
			{
				id = value.GetHashCode();
				name = value;
			}
		}

		[XmlIgnore]
		public int id { get; private set; }

		[XmlIgnore]
		public string name { get; private set; }

		[XmlIgnore]
		public Style style;

		//handled by style in styleString
		[XmlElement( "style" )]
		public string styleString
		{
			get { return style.ToString(); }
			set
			{
				style = (Style)Enum.Parse( typeof( Style ), value, true );
			}
		}

		[XmlElement( "title" )]
		public string title;

		[XmlElement( "subtitle" )]
		public string subtitle;

		[XmlElement( "message" )]
		public string message;

		[XmlIgnore]
		public Color titleColor;

		[XmlElement( "titleColor" )]
		public string titleColorString
		{
			get { return XmlHelper.ConvertToString( titleColor ); }
			set { titleColor = FindColor( value, DefaultTitleColor ); }
		}

		[XmlIgnore]
		public Color subtitleColor;

		[XmlElement( "subtitleColor" )]
		public string subtitleColorString
		{
			get { return XmlHelper.ConvertToString( subtitleColor ); }
			set { subtitleColor = FindColor( value, DefaultSubtitleColor ); }
		}

		[XmlIgnore]
		public Color messageColor;

		[XmlElement( "messageColor" )]
		public string messageColorString
		{
			get { return XmlHelper.ConvertToString( messageColor ); }
			set { messageColor = FindColor( value, DefaultMessageColor ); }
		}

		[XmlElement( "enableCloseButton" )]
		public bool enableCloseButton;

		[XmlArray( "buttons" )]
		[XmlArrayItem( "button" )]
		public PopupButton[] buttons;

		[XmlArray( "overrides" )]
		[XmlArrayItem( "override" )]
		public PopupOverride[] overrides;

		#endregion

		#region Public methods

		/// <summary>
		/// Copies the text fields, colors, close flag and style but leaves buttons and overrides
		/// null; the static Clone fills those in. Each string field and idString must be non-null.
		/// Assigning idString here hashes the id again.
		/// </summary>
		public Popup Clone()
		{
			return new Popup
				{
					reference = new string( reference.ToCharArray() ),
					title = new string( title.ToCharArray() ),
					message = new string( message.ToCharArray() ),
					subtitle = new string( subtitle.ToCharArray() ),
					titleColor = new Color(titleColor.r, titleColor.g, titleColor.b, titleColor.a ),
					subtitleColor = new Color( subtitleColor.r, subtitleColor.g, subtitleColor.b, subtitleColor.a ),
					messageColor = new Color( messageColor.r, messageColor.g, messageColor.b, messageColor.a ),
					enableCloseButton = enableCloseButton,
					style = style,
					idString = new string( idString.ToCharArray() )
				};
		}

		/// <summary>
		/// Deep copy of the template: its overrides and buttons are cloned element by element, then
		/// the copy is given original's identity so it can take original's slot in the popups
		/// array.
		/// </summary>
		public static Popup Clone( Popup reference, Popup original )
		{
			Popup result = reference.Clone();

			int pos = 0;
			if ( reference.overrides != null )
			{
				//clone all the overrides
				result.overrides = new PopupOverride[reference.overrides.Length];

				foreach ( PopupOverride overrideItem in reference.overrides )
				{
					result.overrides[pos] = overrideItem.Clone();
					++pos;
				}
			}

			pos = 0;
			if ( reference.buttons != null )
			{
				//clone all the buttons
				result.buttons = new PopupButton[reference.buttons.Length];

				foreach ( PopupButton button in reference.buttons )
				{
					result.buttons[pos] = button.Clone();
					++pos;
				}
			}

			//copy in the id name
			if ( original != null )
			{
				// After this, lookups for original's id find the merged popup, not the template.
				result.id = original.id;
				result.name = original.name;
				result.idString = original.idString;
			}

			return result;
		}

		#endregion
	}

	/// <summary>
	/// Names which popup field an override edits; Button1 to Button5 choose a button by one-based
	/// position, taken from the name's digit in ResolveReferences.
	/// </summary>
	public enum PopupOverrideType
	{
		None,
		Title,
		Subtitle,
		Message,
		Button1,
		Button2,
		Button3,
		Button4,
		Button5,
		EnableCloseButton,
		Style
	}

	/// <summary>
	/// A generic edit carrying up to five text values whose meaning depends on type. For example,
	/// Title uses value1 as the text and value2 as an optional color.
	/// </summary>
	public class PopupOverride
	{
		#region Constructors

		public PopupOverride()
		{
			value1 = string.Empty;
			value2 = string.Empty;
			value3 = string.Empty;
			value4 = string.Empty;
			value5 = string.Empty;
			type = PopupOverrideType.None;
		}

		#endregion

		#region Typed XML Elements

		[XmlIgnore]
		public PopupOverrideType type;

		[XmlElement( "type" )]
		public string typeString
		{
			get { return type.ToString(); }
			set { type = (PopupOverrideType)Enum.Parse( typeof( PopupOverrideType ), value, true ); }
		}

		[XmlElement( "value1" )]
		public string value1;

		[XmlElement( "value2" )]
		public string value2;

		[XmlElement( "value3" )]
		public string value3;

		[XmlElement( "value4" )]
		public string value4;

		[XmlElement( "value5" )]
		public string value5;

		#endregion

		#region Public methods

		/// <summary>
		/// All five values must be non-null; the constructor's empty strings cover values that the
		/// XML omits.
		/// </summary>
		public PopupOverride Clone()
		{
			return new PopupOverride
				{
					type = type,
					value1 = new string( value1.ToCharArray() ),
					value2 = new string( value2.ToCharArray() ),
					value3 = new string( value3.ToCharArray() ),
					value4 = new string( value4.ToCharArray() ),
					value5 = new string( value5.ToCharArray() )
				};
		}

		#endregion
	}

	/// <summary>
	/// Default is the only member, so any other style text makes Enum.Parse throw.
	/// </summary>
	public enum Style
	{
		Default
	}

	#endregion

	#region Private properties

	/// <summary>
	/// A static name-to-color map shared by all instances and replaced as a whole each time the
	/// constructor runs.
	/// </summary>
	[XmlIgnore]
	public static Dictionary<string, Color> colorsDictionary = new Dictionary<string, Color>();

	#endregion

	#region Constructors

	public GenericPopupConfig()
	{
		colorsDictionary = new Dictionary<string, Color>();

		colorsDictionary[ "defaultTitleColor" ] = DefaultTitleColor;
		colorsDictionary[ "defaultSubtitleColor" ] = DefaultSubtitleColor;
		colorsDictionary[ "defaultMessageColor" ] = DefaultMessageColor;
		colorsDictionary[ "defaultButtonTextColor" ] = DefaultButtonTextColor;

		colorsDictionary[ "white" ] = Color.white;
		colorsDictionary[ "black" ] = Color.black;
		colorsDictionary[ "green" ] = Color.green;
		colorsDictionary[ "red" ] = Color.red;
		colorsDictionary[ "blue" ] = Color.blue;
		colorsDictionary[ "grey" ] = Color.grey;
		colorsDictionary[ "gray" ] = Color.gray;
		colorsDictionary[ "yellow" ] = Color.yellow;
		colorsDictionary[ "magenta" ] = Color.magenta;
		colorsDictionary[ "cyan" ] = Color.cyan;
		colorsDictionary[ "clear" ] = Color.clear;

		// Custom shades given as 0 to 255 channel values and scaled to Unity's 0 to 1 range; for
		// example, 110/255 is about 0.431.
		colorsDictionary[ "darkGreen" ] = new Color( 21.0f / 255.0f, 110.0f / 255.0f, 24.0f / 255.0f );
		colorsDictionary[ "darkBlue" ] = new Color( 15.0f / 255.0f, 10.0f / 255.0f, 77.0f / 255.0f );
		colorsDictionary[ "aqua" ] = new Color( 41.0f / 255.0f, 179.0f / 255.0f, 153.0f / 255.0f );
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Text that passes the numeric check goes to XmlHelper.ConvertFromString. Otherwise the name
	/// is looked up in colorsDictionary, which matches case-sensitively, so "darkgreen" misses
	/// "darkGreen". Failing both, the result is defaultColor, or the title default when none is
	/// given.
	/// </summary>
	public static Color FindColor( string name, Color? defaultColor = null )
	{
		//let's check to see if the color has just values
		char[] nameArray = name.ToCharArray();
		if ( nameArray[ 0 ] >= '0' && nameArray[ 1 ] <= '9' )
		{
			//it's just values, so use the xml parsing function
			return XmlHelper.ConvertFromString( name );
		}

		Color result;

		if ( colorsDictionary.TryGetValue( name, out result ) )
		{
			return result;
		}

		return defaultColor.HasValue ? defaultColor.Value : DefaultTitleColor;
	}

	/// <summary>
	/// Scans the static Instance's popups, not this object's, comparing hashed ids. A null or empty
	/// id returns null with no warning; an id with no match logs a warning and returns null.
	/// </summary>
	public Popup FindPopup( string id )
	{
		if ( string.IsNullOrEmpty( id ) )
		{
			return null;
		}

		int myInt = id.GetHashCode();

		GenericPopupConfig instance = GenericPopupConfig.Instance;

		foreach ( Popup popup in instance.popups )
		{
			if ( popup.id == myInt )
			{
				return popup;
			}
		}

		DebugUtils.LogWarning( string.Format( "[GenericPopupConfig] Could not find popup with id: {0}", id ) );
		return null; //couldn't find this id
	}

	/// <summary>
	/// Works through the popups in array order. A popup with an empty ref gets null from FindPopup
	/// and stays as read. Because FindPopup reads Instance, references resolve against this object
	/// only once Instance points to it, and a template earlier in the array may already be its
	/// merged version.
	/// </summary>
	public void ResolveReferences()
	{
		for ( int i = 0; i < popups.Length; ++i )
		{
			Popup popup = popups[ i ];

			Popup reference = FindPopup( popup.reference );

			if ( reference != null )
			{
				// The copy starts from the template's content and carries only this popup's id, so
				// the popup's own title, message, buttons and so on are dropped unless an override
				// restates them.
				Popup popupCopy = Popup.Clone( reference, popup );

				//move through all the overrides
				foreach ( PopupOverride popupOverride in popup.overrides ?? new PopupOverride[0] )
				{
					switch ( popupOverride.type )
					{
						case PopupOverrideType.Title:
							popupCopy.title = popupOverride.value1;
							// An empty value2 keeps the template's color; any other value is
							// resolved with the title default as fallback.
							if ( !popupOverride.value2.Equals( string.Empty ) )
							{
								popupCopy.titleColor = FindColor( popupOverride.value2, DefaultTitleColor );
							}
							break;

						case PopupOverrideType.Subtitle:
							popupCopy.subtitle = popupOverride.value1;
							if ( !popupOverride.value2.Equals( string.Empty ) )
							{
								popupCopy.subtitleColor = FindColor( popupOverride.value2, DefaultSubtitleColor );
							}
							break;

						case PopupOverrideType.Message:
							popupCopy.message = popupOverride.value1;
							if ( !popupOverride.value2.Equals( string.Empty ) )
							{
								popupCopy.messageColor = FindColor( popupOverride.value2, DefaultMessageColor );
							}
							break;

						case PopupOverrideType.EnableCloseButton:
							// bool.Parse accepts "true" or "false" in any case and throws on any
							// other text.
							popupCopy.enableCloseButton = bool.Parse( popupOverride.value1 );
							break;

						case PopupOverrideType.Style:
							popupCopy.style = (Style)Enum.Parse( typeof( Style ), popupOverride.value1, true );
							break;

						case PopupOverrideType.Button1:
						case PopupOverrideType.Button2:
						case PopupOverrideType.Button3:
						case PopupOverrideType.Button4:
						case PopupOverrideType.Button5:
							// Drops the six-letter "Button" prefix: Button3 gives 3, which is
							// index 2. The template must have at least that many buttons.
							int myInt = int.Parse( popupOverride.type.ToString().Substring( 6 ) );
							popupCopy.buttons[ myInt - 1 ].label = popupOverride.value1;

							//if this button has a new action, parse it
							//ignore empty strings, that means they don't want to override with a new action
							if ( !popupOverride.value2.Equals( string.Empty ) )
							{
								popupCopy.buttons[ myInt - 1 ].action = (PopupAction)Enum.Parse( typeof( PopupAction ), popupOverride.value2, true );
							}

							//if this button has a new color, parse it
							//ignore empty strings, that means they don't want to override with a new color
							if ( !popupOverride.value3.Equals( string.Empty ) )
							{
								popupCopy.buttons[ myInt - 1 ].textColor = FindColor( popupOverride.value3, DefaultButtonTextColor );
							}
							break;
					}
				}

				//now overwrite the old popup with the processed popup
				popups[ i ] = popupCopy;
			}
		}
	}

	#endregion
}
