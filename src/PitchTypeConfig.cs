/*
 * Break-angle, magnitude and distance ranges for each pitch type, read from XML and keyed by short
 * string ids. A lookup by PitchType first maps the enum to its id text through GetPitchTypeId,
 * then uses the same search as a lookup by id.
 */
using System;
using System.Xml.Serialization;

[XmlRoot( "pitchTypeConfig" )]
public class PitchTypeConfig
{
    #region Static variables and properties

    public static PitchTypeConfig instance { get; set; }

    #endregion

    #region Typed XML Elements

    [XmlArray( "pitchTypes" )]
    [XmlArrayItem( "pitchType" )]
    public PitchTypeParameters[] pitchTypes;

    public class PitchTypeParameters
    {
        [XmlAttribute]
        public string id;

        [XmlElement]
        public Range breakAngleDegrees;

        [XmlElement]
        public Range breakMagnitudeInches;

        [XmlElement]
        public Range breakDistanceFeet;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A linear scan with an exact, case-sensitive match. It returns the first entry with that id,
    /// so a duplicate id later in the array is never found, and it returns null when there is no
    /// match.
    /// </summary>
    public PitchTypeParameters FindById( string id )
    {
        for ( int i = 0; i < pitchTypes.Length; i++ )
        {
            if ( pitchTypes[ i ].id == id )
                return pitchTypes[ i ];
        }
        return null;
    }

    public PitchTypeParameters FindById( PitchType pitchType )
    {
        return FindById( GetPitchTypeId( pitchType ) );
    }

    /// <summary>
    /// Maps each enum value to the id used in the XML; for example, TwoSeamFastball gives "2SFB".
    /// The XML ids must match these texts exactly.
    /// </summary>
    public static string GetPitchTypeId( PitchType pitchType )
    {
        switch ( pitchType )
        {
            case PitchType.Changeup:
                return "CHG";

            case PitchType.Curve:
                return "CUR";

            case PitchType.Fork:
                return "FORK";

            case PitchType.FourSeamFastball:
                return "4SFB";

            case PitchType.Slider:
                return "SLI";

            case PitchType.TwoSeamFastball:
                return "2SFB";
        }
        // Reached for any PitchType value that has no case above, so a new enum member needs its
        // own case here.
        throw new Exception( "Unknown pitch type: " + pitchType );
    }

    #endregion
}
