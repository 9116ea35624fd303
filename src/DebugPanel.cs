/*
 * Builds an in-game debug panel with three switchable sections: miscellaneous toggles, batting
 * tuning sliders, and a reflection tool that finds live Unity objects and reads or writes their
 * fields and properties by name. Create runs Init, which fills the section list, wires every
 * slider and toggle to the public callback actions, and opens the first section. SwitchToSection,
 * MoveToNextSection and Maximize all pass through InitializeSection, which refreshes the labels,
 * raises the chosen section's depth and sets the background height for that section. The
 * reflection tool reports results in its own input and list labels, which flash red or green for
 * one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using System.Reflection;

public class DebugPanel : BasePanel
{
    /// <summary>
    /// A min/max pair that turns a 0 to 1 slider value into a real value; being Serializable lets
    /// Unity show and save it in the Inspector.
    /// </summary>
    [Serializable]
    public class Range
    {
        public float minVal;
        public float maxVal;

        public float TotalRange { get { return maxVal - minVal; } }
    }

    /// <summary>
    /// The numeric order of these values is used as an index into allSections and sectionHeights in
    /// Init, so all three lists must keep the same order.
    /// </summary>
    public enum Section { MiscSection, BattingDebugSection, ReflectionSetValueSection }

    #region Export Variables

    public UILabel sectionLabel;
    public UIButton sectionButton;

    public UIButton minimizeMaximizeButton;
    public UIButton backgroundButton;
    public UIButton closeButton;
    public UIButton battingTestButton;

    public UISprite background;
    public UISprite backgroundFill;

    public int minimizedBgSize = 60;
    /// <summary>
    /// Replaced by the current section's height in InitializeSection, and Init already switches to
    /// a section, so the Inspector value is overwritten as soon as the panel is created.
    /// </summary>
    public int maximizedBgSize = 310;
    /// <summary>
    /// The section being shown gets this depth plus one (101 with the default), and the section it
    /// replaces gets depth 0.
    /// </summary>
    public int defaultDepth = 100;

    /// <summary>
    /// The most objects ReflectionListFoundObjects writes into its labels before adding a "+N
    /// More..." line.
    /// </summary>
    public int maxFoundObjectsForLabel = 13;

    public GameObject miscDebugSection;
    public UIToggle touchVisualToggle;

    public GameObject battingDebugSection;
    public UISlider touchSizeSlider;
    public UISlider hitTimingSlider;
    public UISlider pitchSpeedSlider;
    public UISlider visionSlider;
    public UILabel touchSizeLabel;
    public UILabel hitTimingLabel;
    public UILabel pitchSpeedLabel;
    public UILabel visionLabel;
    public UIToggle shrinkToggle;
    public UIToggle moveToggle;
    public UIToggle useDebugBattingValuesToggle;
    public Range pitchSpeedRange;
    public Range touchSizeRange;

    public GameObject reflectionSetValueSection;
    public UIInput objectTypeInput;
    public UIInput objectNameInput;
    public UIInput valueTypeInput;
    public UIInput valueNameInput;
    public UIInput valueValueInput;
    public UIInput valueGetValueInput;
    public UIButton valueSubmitButton;
    public UIToggle isStaticToggle;
    public UIToggle useFirstObjectToggle;
    public UIToggle getValueToggle;
    public UIToggle findObjectsToggle;
    public UIToggle isUnityObjToggle;
    public UIToggle findFieldToggle;
    public UIToggle isPropertyToggle;
    public UILabel foundObjectsLabel;
    public UILabel foundTypesLabel;
    public UILabel foundValuesLabel;

    #endregion

    #region Callbacks

    /// <summary>
    /// Each callback starts as an empty delegate, so the panel can invoke it before anyone
    /// subscribes without a null check.
    /// </summary>
    public Action<bool> OnTouchVisualizer = delegate(bool a) { };
    public Action<float> OnTouchSize = delegate (float a) { };
    public Action<float> OnHitTime = delegate (float a) { };
    public Action<float> OnPitchSpeed = delegate (float a) { };
    public Action<float> OnVision = delegate (float a) { };
    public Action<bool> OnShrinkTarget = delegate (bool a) { };
    public Action<bool> OnMoveTarget = delegate (bool a) { };
    public Action<bool> OnUseDebugBattingValues = delegate (bool a) { };

    #endregion
    
    #region Properties
    public bool UseDebugBattingValues
    {
        get
        {
            return useDebugBattingValuesToggle.value;
        }
    }

    /// <summary>
    /// Maps the 0 to 1 slider onto pitchSpeedRange; with min 60, max 100 and the slider at 0.25,
    /// this gives 60 + 40 * 0.25 = 70.
    /// </summary>
    public float CurrentPitchSpeed
    {
        get
        {
            return pitchSpeedRange.minVal + pitchSpeedRange.TotalRange * pitchSpeedSlider.value;
        }
    }

    public float CurrentVision
    {
        get
        {
            return visionSlider.value;
        }
    }

    /// <summary>
    /// Same mapping as CurrentPitchSpeed, on touchSizeRange and the touch size slider.
    /// </summary>
    public float CurrentTouchSize
    {
        get
        {
            return touchSizeRange.minVal + touchSizeRange.TotalRange * touchSizeSlider.value;
        }
    }

    public float CurrentHitTime
    {
        get
        {
            return hitTimingSlider.value;
        }
    }

    public bool CurrentShrinkTarget
    {
        get
        {
            return shrinkToggle.value;
        }
    }

    public bool CurrentMoveTarget
    {
        get
        {
            return moveToggle.value;
        }
    }
    #endregion
    #region Private Members

    /// <summary>
    /// Filled in Init in enum order, so (int)Section indexes the matching GameObject.
    /// </summary>
    private List<GameObject> allSections;
    /// <summary>
    /// Background heights per section, indexed the same way as allSections.
    /// </summary>
    private List<int> sectionHeights;
    private Section currentSection;
    private bool isMinimized;

    /// <summary>
    /// Captured in Init from the type input's label and restored one second after each red or green
    /// flash.
    /// </summary>
    private Color reflectionDebugElementOriginalColor;

    #endregion

    #region Static Members

    /// <summary>
    /// Init must run before any section switch, because it creates allSections, which
    /// SwitchToSection and InitializeSection index.
    /// </summary>
    public static DebugPanel Create()
    {
        DebugPanel panel = PanelHelper.Create<DebugPanel>("DebugPanel", UIRoot.Scaling.ConstrainedOnMobiles);
        panel.Init();
        return panel;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Attaches all six panel buttons to one new listener; the caller decides what each click does.
    /// </summary>
    public ClickListener CreateClickListener()
    {
        ClickListener listener = new ClickListener();
        listener.Attach(sectionButton);
        listener.Attach(minimizeMaximizeButton);
        listener.Attach(valueSubmitButton);
        listener.Attach(backgroundButton);
        listener.Attach(closeButton);
        listener.Attach(battingTestButton);

        return listener;
    }

    /// <summary>
    /// Activates only the chosen section's GameObject, then refreshes it. InitializeSection runs
    /// before currentSection is updated, because it uses the old value to lower the previous
    /// section's depth.
    /// </summary>
    public void SwitchToSection(Section section)
    {
        switch (section)
        {
            case Section.MiscSection:
                SwitchToSection(miscDebugSection);
                break;
            case Section.BattingDebugSection:
                SwitchToSection(battingDebugSection);
                break;
            case Section.ReflectionSetValueSection:
                SwitchToSection(reflectionSetValueSection);
                break;
        }

        InitializeSection(section);

        // Puts a space between each lowercase letter and the capital after it, so
        // "BattingDebugSection" becomes "Batting Debug Section".
        sectionLabel.text = Regex.Replace(section.ToString(), "([a-z])([A-Z])", "$1 $2");
        currentSection = section;

        // Choosing a section while minimized also expands the panel. Maximize clears isMinimized
        // before it calls SwitchToSection again, so this does not recurse.
        if (isMinimized)
        {
            Maximize();
        }
    }

    /// <summary>
    /// Cycles through the enum and wraps around: with three sections, index 2 becomes (2 + 1) % 3 =
    /// 0, back to MiscSection.
    /// </summary>
    public void MoveToNextSection()
    {
        int currentSectionAsInt = (int)currentSection;
        currentSectionAsInt = (currentSectionAsInt + 1) % Enum.GetValues(typeof(Section)).Length;
        SwitchToSection((Section)currentSectionAsInt);
    }

    public void MinimizeMaximize()
    {
        if(isMinimized)
        {
            Maximize();
        }
        else
        {
            Minimize();
        }
    }

    /// <summary>
    /// Reads every reflection input and toggle, resolves a Type, then takes one of three routes: a
    /// field scan over all live objects, a plain listing of objects of the type, or reading or
    /// writing one named member. Each failure writes a message into one of the inputs, flashes red
    /// and returns.
    /// </summary>
    public void ReflectionSubmit()
    {
        string typeName = objectTypeInput.label.text;
        string objName = objectTypeInput.label.text;
        bool isStatic = isStaticToggle.value;
        bool isProperty = isPropertyToggle.value;
        bool useFirstObjIfMultiple = useFirstObjectToggle.value;
        bool findObjects = findObjectsToggle.value;
        bool findField = findFieldToggle.value;

        // Type.GetType can only find types outside the calling assembly and the core library by an
        // assembly-qualified name, so with this toggle on, the text is expanded through
        // GetUnityTypeName.
        if(isUnityObjToggle.value)
        {
            typeName = GetUnityTypeName(objName);
        }

        // Returns null, rather than throwing, when no type of that name is found; each branch
        // below handles the null.
        Type objType = Type.GetType(typeName);
        UnityEngine.Object foundObject = null;
        UnityEngine.Object[] foundObjects = new UnityEngine.Object[0];

        // Field-scan mode. Every live object of the type is checked for the named member, and the
        // matches are listed with their values. When the type does not resolve, MonoBehaviour is
        // used so all scripts are scanned.
        if(findField)
        {
            if(objType == null)
            {
                objType = Type.GetType(GetUnityTypeName("MonoBehaviour"));

                if(objType == null)
                {
                    valueNameInput.label.text = "Invalid Object Type";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }
            }

            // FindObjectsOfType returns only active loaded objects, so inactive ones are never
            // scanned.
            UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(objType);
            int numFound = 0;

            // numFound rises on both branches, so it always equals the index of foundObj in found.
            // Objects without the member are nulled in place, and ReflectionListFoundObjects skips
            // null entries.
            foreach(UnityEngine.Object foundObj in found)
            {
                if(isProperty)
                {
                    PropertyInfo p = ReflectionSearchForProperty((foundObj.GetType()), valueNameInput.label.text, valueTypeInput.label.text, isStatic);
                    if(p == null)
                    {
                        found[numFound] = null;
                    }
                    numFound++;
                }
                else
                {
                    FieldInfo f = ReflectionSearchForField((foundObj.GetType()), valueNameInput.label.text, valueTypeInput.label.text, isStatic);
                    if(f == null)
                    {
                        found[numFound] = null;
                    }
                    numFound++;
                }
            }

            // The member name and type text are passed on, so each listed object's current value
            // is read and shown.
            ReflectionListFoundObjects(found, valueNameInput.label.text, valueTypeInput.label.text);
            SetReflectionDebugElementsColor(Color.green);

            return;
        }
        else if (objType == null)
        {
            if(findObjects) //if the type is bad, and we want to find objects, just update the display
            {
                foundObjectsLabel.text = "None (No Objects Found)";
                foundTypesLabel.text = "None (No Objets Found)";
                foundValuesLabel.text = "None (No Objects Found)";
            }

            objectTypeInput.label.text = "Invalid Object Type";
            SetReflectionDebugElementsColor(Color.red);

            return;
        }
        else
        {
            // Instance access needs one concrete object, picked either as the first one found or
            // by an exact, case-sensitive name match.
            if (!isStatic)
            {
                foundObjects = ReflectionFindObjects(objType);

                // With findObjects on, the method only lists the objects and stops;
                // ReflectionListFoundObjects sets the colours itself.
                if (findObjects)
                {
                    ReflectionListFoundObjects(foundObjects);
                    return;
                }
                else if(foundObjects.Length == 0)
                {
                    objectNameInput.label.text = "No Objects of Type Found";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }

                // The chosen object's name is written back into the name input, so the user can
                // see which one was used.
                if (useFirstObjIfMultiple)
                {
                    foundObject = (foundObjects.Length > 0) ? foundObjects[0] : null;
                    objectNameInput.label.text = (foundObject != null) ? foundObject.name : "(null)";
                }
                else
                {
                    // Array.Find returns null when no name matches, and that case is reported just
                    // below.
                    foundObject = Array.Find(foundObjects, (UnityEngine.Object s) => s.name == objectNameInput.label.text);
                }

                if (foundObject == null)
                {
                    objectNameInput.label.text = "Invalid Object Name";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }
            }
            else
            {
                // Static members need no target object; the search here only fills the labels, or
                // supplies the list when findObjects is on.
                foundObjects = ReflectionFindObjects(objType);

                if (findObjects)
                {
                    ReflectionListFoundObjects(foundObjects);
                    return;
                }
            }

            FieldInfo field = null;
            PropertyInfo property = null;

            // Unlike ReflectionSearchForField, this is a single lookup on one type, with no walk
            // up the base types and no check of the member's type. Instance lookups use
            // foundObject's runtime type, which may be a subclass of objType.
            if (isStatic)
            {
                if (isProperty)
                {
                    property = objType.GetProperty(valueNameInput.label.text, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                }
                else
                {
                    field = objType.GetField(valueNameInput.label.text, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                }
            }
            else
            {
                if (isProperty)
                {
                    property = foundObject.GetType().GetProperty(valueNameInput.label.text, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                }
                else
                {
                    field = foundObject.GetType().GetField(valueNameInput.label.text, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                }
            }

            // The field or property reference matching the isProperty toggle must be non-null
            // before anything below uses it.
            if (field == null && !isProperty)
            {
                valueNameInput.label.text = "Invalid Field or Static Flag";
                SetReflectionDebugElementsColor(Color.red);
                return;
            }
            else if (property == null && isProperty)
            {
                valueNameInput.label.text = "Invalid Property or Static Flag";
                SetReflectionDebugElementsColor(Color.red);
                return;
            }

            if (isProperty)
            {
                // A property's static-ness is taken from its getter, or from its setter when it has
                // no getter.
                if (IsPropertyStatic(property) && !isStatic)
                {
                    valueTypeInput.label.text = "Property is Static";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }
                else if (!IsPropertyStatic(property) && isStatic)
                {
                    valueTypeInput.label.text = "Property is Instance";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }
            }
            else
            {
                // Checks that the field's static-ness matches the toggle and reports which kind it
                // really is when they differ.
                if (field.IsStatic && !isStatic)
                {
                    valueTypeInput.label.text = "Field is Static";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }
                else if (!field.IsStatic && isStatic)
                {
                    valueTypeInput.label.text = "Field is Instance";
                    SetReflectionDebugElementsColor(Color.red);
                    return;
                }
            }

            bool shouldGetValue = getValueToggle.value;

            // Get mode shows the value's ToString() text in the get-value input. Static members
            // are read with a null target.
            if (shouldGetValue)
            {
                if (isProperty)
                {
                    object value = property.GetValue(IsPropertyStatic(property) ? null : foundObject, null);
                    // A member holding null is shown as "(null)".
                    valueGetValueInput.label.text = (value ?? "(null)").ToString();
                }
                else
                {
                    object value = field.GetValue(field.IsStatic ? null : foundObject);
                    valueGetValueInput.label.text = (value ?? "(null)").ToString();
                }
            }
            else
            {
                // Set mode picks a parser by checking the type text in order with a case-sensitive
                // Contains, so "int" is tested first and "Int32" matches none. Each Parse throws
                // on text it cannot read, nothing here catches it, and the method then stops
                // before the green flash.
                if (isProperty)
                {
                    if (valueTypeInput.label.text.Contains(("int")))
                    {
                        int value = Int32.Parse(valueValueInput.label.text);
                        property.SetValue(IsPropertyStatic(property) ? null : foundObject, value, null);
                    }
                    else if (valueTypeInput.label.text.Contains(("float")))
                    {
                        float value = float.Parse(valueValueInput.label.text);
                        property.SetValue(IsPropertyStatic(property) ? null : foundObject, value, null);
                    }
                    else if (valueTypeInput.label.text.Contains(("double")))
                    {
                        double value = Double.Parse(valueValueInput.label.text);
                        property.SetValue(IsPropertyStatic(property) ? null : foundObject, value, null);
                    }
                    else if (valueTypeInput.label.text.Contains(("string")))
                    {
                        string value = valueValueInput.label.text;
                        property.SetValue(IsPropertyStatic(property) ? null : foundObject, value, null);
                    }
                    else if (valueTypeInput.label.text.Contains(("bool")))
                    {
                        bool value = Boolean.Parse(valueValueInput.label.text);
                        property.SetValue(IsPropertyStatic(property) ? null : foundObject, value, null);
                    }
                    else
                    {
                        valueTypeInput.label.text = "Unsupported Property Type";
                        SetReflectionDebugElementsColor(Color.red);
                    }
                }
                else
                {
                    if (valueTypeInput.label.text.Contains(("int")))
                    {
                        int value = Int32.Parse(valueValueInput.label.text);
                        field.SetValue(field.IsStatic ? null : foundObject, value);
                    }
                    else if (valueTypeInput.label.text.Contains(("float")))
                    {
                        float value = float.Parse(valueValueInput.label.text);
                        field.SetValue(field.IsStatic ? null : foundObject, value);
                    }
                    else if (valueTypeInput.label.text.Contains(("double")))
                    {
                        double value = Double.Parse(valueValueInput.label.text);
                        field.SetValue(field.IsStatic ? null : foundObject, value);
                    }
                    else if (valueTypeInput.label.text.Contains(("string")))
                    {
                        string value = valueValueInput.label.text;
                        field.SetValue(field.IsStatic ? null : foundObject, value);
                    }
                    else if (valueTypeInput.label.text.Contains(("bool")))
                    {
                        bool value = Boolean.Parse(valueValueInput.label.text);
                        field.SetValue(field.IsStatic ? null : foundObject, value);
                    }
                    else
                    {
                        valueTypeInput.label.text = "Unsupported Field Type";
                        SetReflectionDebugElementsColor(Color.red);
                    }
                }
            }
            // Every path that reaches this point, whether it got a value, set one or hit an
            // unsupported type, ends with a green flash.
            SetReflectionDebugElementsColor(Color.green);
        }
    }

    /// <summary>
    /// Shows or hides only the fill sprite; the outline background stays as it is.
    /// </summary>
    public void ToggleBackground()
    {
        backgroundFill.gameObject.SetActive(!backgroundFill.gameObject.activeSelf);
    }

    #endregion

    #region Protected Members

    #region Reflection Commands

    /// <summary>
    /// Builds an assembly-qualified name by using AudioSource's as a template. "Camera" becomes
    /// "UnityEngine.Camera", and that replaces "UnityEngine.AudioSource" inside the template, so
    /// the result names the same assembly AudioSource lives in.
    /// </summary>
    protected string GetUnityTypeName(string baseTypeName)
    {
        string typeName = baseTypeName;
        string fullLocInfo = typeof(AudioSource).AssemblyQualifiedName;
        if (!typeName.StartsWith("UnityEngine."))
        {
            // The class name is given the "UnityEngine." namespace before it goes into the
            // template.
            typeName = typeName.Insert(0, "UnityEngine.");
        }

        // Only the template's own full type name is replaced, so the assembly part stays as is.
        typeName = fullLocInfo.Replace(typeof(AudioSource).FullName, typeName);

        return typeName;
    }

    /// <summary>
    /// Passing true includes non-public accessors. A property with neither accessor counts as not
    /// static.
    /// </summary>
    private static bool IsPropertyStatic(PropertyInfo property)
    {
        MethodInfo accessor = property.GetGetMethod(true) ?? property.GetSetMethod(true);
        return accessor != null && accessor.IsStatic;
    }

    /// <summary>
    /// Reflection reports float as System.Single, so "float" is renamed "single" before the name is
    /// lowercased for the substring test against the member's type name.
    /// </summary>
    protected string CorrectFieldOrPropertyTypeName(string original)
    {
        if (original == "float")
            original = "single";

        return original.ToLower();
    }

    /// <summary>
    /// Walks from objType up its base types and returns the first field with the exact name. When
    /// the type text is one of the known primitives, the field's lowercased type name must also
    /// contain it, e.g. "int" matches "system.int32" and "bool" matches "system.boolean". Any other
    /// type text matches by name alone.
    /// </summary>
    protected FieldInfo ReflectionSearchForField(Type objType, string name, string fieldType, bool isStatic)
    {
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic |
            BindingFlags.FlattenHierarchy;

        flags = flags | (isStatic ? BindingFlags.Static : BindingFlags.Instance);

        FieldInfo[] allFields = null;

        fieldType = CorrectFieldOrPropertyTypeName(fieldType);

        bool shouldCheckType = fieldType == "int" || fieldType == "float" || fieldType == "double" || fieldType == "string" || fieldType == "bool" || fieldType == "single";

        //check the base class if the type doesn't have the field
        while (objType.BaseType != typeof(object))
        {
            allFields = objType.GetFields(flags);

            foreach (FieldInfo field in allFields)
            {
                if (field.Name.Equals(name))
                {
                    // A name match of the wrong type is skipped, and the search goes on in case
                    // another level has a field of that name and the right type.
                    if (shouldCheckType && field.FieldType.ToString().ToLower().Contains(fieldType) == false)
                    {
                        continue;
                    }
                    else
                    {
                        return field;
                    }

                }
            }

            objType = objType.BaseType;
        }

        return null;
    }

    /// <summary>
    /// Works like ReflectionSearchForField, but on properties, including the same type-text rules
    /// and the same stop at a type whose direct base is object.
    /// </summary>
    protected PropertyInfo ReflectionSearchForProperty(Type objType, string name, string fieldType, bool isStatic)
    {
        BindingFlags flags = BindingFlags.Public |  BindingFlags.NonPublic |
            BindingFlags.FlattenHierarchy;

        flags = flags | (isStatic ? BindingFlags.Static : BindingFlags.Instance);

        PropertyInfo[] allProperties = null;

        fieldType = CorrectFieldOrPropertyTypeName(fieldType);

        bool shouldCheckType = fieldType == "int" || fieldType == "float" || fieldType == "double" || fieldType == "string" || fieldType == "bool" || fieldType == "single";

        //check the base class if the type doesn't have the field
        while (objType.BaseType != typeof(object))
        {
            allProperties = objType.GetProperties(flags);

            foreach (PropertyInfo prop in allProperties)
            {
                if (prop.Name.Equals(name))
                {
                    if (shouldCheckType && prop.PropertyType.ToString().ToLower().Contains(fieldType) == false)
                    {
                        continue;
                    }
                    else
                    {
                        return prop;
                    }

                }
            }

            objType = objType.BaseType;
        }


        return null;
    }

    /// <summary>
    /// Clears the three list labels before returning, so a static or instance lookup never leaves
    /// an older listing on screen.
    /// </summary>
    protected UnityEngine.Object[] ReflectionFindObjects(Type objType)
    {
        UnityEngine.Object[] foundObjects = UnityEngine.Object.FindObjectsOfType(objType);

        foundObjectsLabel.text = string.Empty;
        foundTypesLabel.text = string.Empty;
        foundValuesLabel.text = string.Empty;

        return foundObjects;
    }

    /// <summary>
    /// Fills three parallel labels, one line per object: its name, its runtime type, and either
    /// "..." or the named member's value. Listing stops at maxFoundObjectsForLabel: with 20 objects
    /// and a limit of 13, it writes 13 lines, then "+7 More..." in each label.
    /// </summary>
    protected void ReflectionListFoundObjects(UnityEngine.Object[] objects, string fieldName = "", string fieldType = "")
    {
        foundObjectsLabel.text = string.Empty;
        foundTypesLabel.text = string.Empty;
        foundValuesLabel.text = string.Empty;

        // An empty or null array gets the "None" text in all three labels and a red flash instead
        // of the green one.
        if (objects == null || objects.Length == 0)
        {
            foundObjectsLabel.text = "None (No Objects Found)";
            foundTypesLabel.text = "None (No Objects Found)";
            foundValuesLabel.text = "None (No Objects Found)";
            SetReflectionDebugElementsColor(Color.red);
            return;
        }

        int numListed = 0;

        foreach (UnityEngine.Object o in objects)
        {
            if (o == null)
                continue;

            if (numListed < maxFoundObjectsForLabel)
            {
                foundObjectsLabel.text += o.name + "\n";
                foundTypesLabel.text += o.GetType().ToString() + "\n";

                if (fieldName.Equals(string.Empty))
                {
                    foundValuesLabel.text += "...\n";
                }
                else if (isPropertyToggle.value)
                {
                    // The member is searched again on each object's own type, because objects of
                    // one base type can be different subclasses.
                    PropertyInfo foundProperty = ReflectionSearchForProperty(o.GetType(), fieldName, fieldType, isStaticToggle.value);
                    // The value is read with o as the target, and a null value is shown as
                    // "(null)".
                    foundValuesLabel.text += (foundProperty != null) ? (foundProperty.GetValue(o, null) ?? "(null)").ToString() + "\n" : "...\n";
                }
                else
                {
                    FieldInfo foundField = ReflectionSearchForField(o.GetType(), fieldName, fieldType, isStaticToggle.value);
                    foundValuesLabel.text += (foundField != null) ? (foundField.GetValue(o) ?? "(null)").ToString() + "\n" :"...\n";
                }
                numListed++;
            }
            else
            {
                foundObjectsLabel.text += string.Format("+{0} More...", objects.Length - numListed);
                foundTypesLabel.text += string.Format("+{0} More...", objects.Length - numListed);
                foundValuesLabel.text += string.Format("+{0} More...", objects.Length - numListed);
                break;
            }
        }

        SetReflectionDebugElementsColor(Color.green);
    }

    /// <summary>
    /// With resetColor on, a coroutine restores the original colour after one second. The restore
    /// passes false, so it does not start another timer.
    /// </summary>
    protected void SetReflectionDebugElementsColor(Color color, bool resetColor = true)
    {
        objectTypeInput.label.color = color;
        objectNameInput.label.color = color;
        valueTypeInput.label.color = color;
        valueNameInput.label.color = color;
        valueValueInput.label.color = color;
        valueGetValueInput.label.color = color;

        if (resetColor)
        {
            StartCoroutine(ResetReflectionDebugElementsColor());
        }
    }

    protected IEnumerator ResetReflectionDebugElementsColor()
    {
        yield return new WaitForSeconds(1.0f);
        SetReflectionDebugElementsColor(reflectionDebugElementOriginalColor, false);
    }

    #endregion

    /// <summary>
    /// Hides every section and shrinks both background sprites to minimizedBgSize; currentSection
    /// is kept, so Maximize reopens the same section.
    /// </summary>
    protected void Minimize()
    {
        isMinimized = true;
        minimizeMaximizeButton.GetComponentInChildren<UILabel>().text = "Maximize";

        foreach (GameObject g in allSections)
        {
            g.SetActive(false);
        }

        background.GetComponent<UIWidget>().height = minimizedBgSize;
        backgroundFill.GetComponent<UIWidget>().height = minimizedBgSize;
    }

    /// <summary>
    /// isMinimized is cleared first, so the SwitchToSection call cannot call Maximize again.
    /// SwitchToSection already sets the heights through InitializeSection, and the two lines after
    /// it set them again to the same value.
    /// </summary>
    protected void Maximize()
    {
        isMinimized = false;
        minimizeMaximizeButton.GetComponentInChildren<UILabel>().text = "Minimize";
        SwitchToSection(currentSection);

        background.GetComponent<UIWidget>().height = maximizedBgSize;
        backgroundFill.GetComponent<UIWidget>().height = maximizedBgSize;
    }

    protected void Init()
    {
        // The order here must match the Section enum, since sections and heights are looked up by
        // (int)Section.
        allSections = new List<GameObject>() { miscDebugSection, battingDebugSection, reflectionSetValueSection };
        sectionHeights = new List<int>() { 140, 310, 340 };

        // Each lambda reads the slider's value at the moment it changes, so the handlers always
        // get the current position. The two range sliders are mapped through their Range before
        // the callback fires.
        EventDelegate.Add(touchSizeSlider.onChange, 
            new EventDelegate.Callback(() =>
        {
            TouchSize(touchSizeSlider.value);
        }));
        EventDelegate.Add(hitTimingSlider.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            HitTime(hitTimingSlider.value);
                        }));

        EventDelegate.Add(pitchSpeedSlider.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            PitchSpeed(pitchSpeedSlider.value);
                        }));

        EventDelegate.Add(visionSlider.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            Vision(visionSlider.value);
                        }));

        EventDelegate.Add(shrinkToggle.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            OnShrinkTarget(shrinkToggle.value);
                        }));

        EventDelegate.Add(moveToggle.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            OnMoveTarget(moveToggle.value);
                        }));

        EventDelegate.Add(useDebugBattingValuesToggle.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            OnUseDebugBattingValues(useDebugBattingValuesToggle.value);
                        }));

        EventDelegate.Add(touchVisualToggle.onChange,
                            new EventDelegate.Callback(() =>
                        {
                            OnTouchVisualizer(touchVisualToggle.value);
                        }));

        // currentSection still holds its default, MiscSection, here, so the depth reset in
        // InitializeSection targets the same section it then raises.
        SwitchToSection(Section.MiscSection);
        isMinimized = false;
        // Read after the first section switch and before any reflection flash, so it holds the
        // label's normal colour.
        reflectionDebugElementOriginalColor = objectTypeInput.label.color;
    }

    /// <summary>
    /// Refreshes the new section's labels from the current slider positions, so they are correct
    /// before any slider moves. The range labels here show the full float, while PitchSpeed and
    /// TouchSize show whole numbers.
    /// </summary>
    protected void InitializeSection(Section section)
    {
        switch (section)
        {
            case Section.MiscSection:
                break;
            case Section.BattingDebugSection:
                pitchSpeedLabel.text = (pitchSpeedRange.minVal + pitchSpeedRange.TotalRange * pitchSpeedSlider.value).ToString();
                touchSizeLabel.text = (touchSizeRange.minVal + touchSizeRange.TotalRange * touchSizeSlider.value).ToString();
                visionLabel.text = visionSlider.value.ToString();
                hitTimingLabel.text = hitTimingSlider.value.ToString();
                break;
            case Section.ReflectionSetValueSection:
                foundObjectsLabel.text = "None (No Objects Found)";
                foundTypesLabel.text = "None (No Objects Found)";
                foundValuesLabel.text = "None (No Objects Found)";
                break;
        }

        // currentSection is still the previous section at this point, so this lowers the old
        // panel's depth to 0 before the new one is raised above it.
        allSections[(int)currentSection].GetComponent<UIPanel>().depth = 0;
        allSections[(int)section].GetComponent<UIPanel>().depth = defaultDepth + 1;
        maximizedBgSize = sectionHeights[(int)section];

        background.GetComponent<UIWidget>().height = maximizedBgSize;
        backgroundFill.GetComponent<UIWidget>().height = maximizedBgSize;
    }

    /// <summary>
    /// Activates only the GameObject equal to section and deactivates all the others, so at most
    /// one section is visible.
    /// </summary>
    protected void SwitchToSection(GameObject section)
    {
        foreach (GameObject g in allSections)
        {
            if (g == section)
            {
                g.SetActive(true);
            }
            else
            {
                g.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps the slider through pitchSpeedRange. With min 60, max 100 and a value of 0.48, the
    /// result is 60 + 40 * 0.48 = 79.2. The label shows "79", truncated by the cast, while the
    /// callback gets the full 79.2.
    /// </summary>
    protected void PitchSpeed(float value)
    {
        float percentageOfRange = pitchSpeedRange.TotalRange * (value);
        float pitchSpeed = pitchSpeedRange.minVal + percentageOfRange;

        pitchSpeedLabel.text = ((int)pitchSpeed).ToString();
        OnPitchSpeed(pitchSpeed);
    }

    /// <summary>
    /// Same mapping and truncation as PitchSpeed, using touchSizeRange and OnTouchSize.
    /// </summary>
    protected void TouchSize(float value)
    {
        float percentageOfRange = touchSizeRange.TotalRange * (value);
        float touchSize = touchSizeRange.minVal + percentageOfRange;

        touchSizeLabel.text = ((int)touchSize).ToString();
        OnTouchSize(touchSize);
    }
    
    /// <summary>
    /// Hit timing and vision pass the raw 0 to 1 slider value to the label and the callback, with
    /// no range mapping.
    /// </summary>
    protected void HitTime(float value)
    {
        hitTimingLabel.text = value.ToString();
        OnHitTime(value);
    }

    protected void Vision(float value)
    {
        visionLabel.text = value.ToString();
        OnVision(value);
    }

    protected void OnDestroy()
    {
        
    }

    #endregion
}
