/*
 * Exposes a deflate-compressed binary tree format through the XmlReader API, so code written
 * against XmlReader can walk it. The constructor inflates the stream and reads a preamble of int,
 * float and string tables plus a record count. Every name, attribute value and body is then a
 * 16-bit id into those three tables taken as one id space. Read pulls one node record at a time
 * from the same stream, and ReadInternal turns each record into Element, Text and EndElement
 * states that the properties report. Attribute navigation only moves an index inside the current
 * element's id pairs and never touches the stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using TORRIFEN.Extensions;

public class BinaryXmlReader : XmlReader
{
    /// <summary>
    /// Number of node records announced by the preamble, closing records included; nodeIndex
    /// reaching it means the input is used up.
    /// </summary>
    private ushort nodeCount;
    /// <summary>
    /// Value id of the current record's name.
    /// </summary>
    private ushort nodeId;
    /// <summary>
    /// Value id of the current element's text body; 0xffff marks a record that closes an element.
    /// </summary>
    private ushort bodyId;
    /// <summary>
    /// Child count from the last element record; closing records leave it unchanged.
    /// </summary>
    private ushort childCount;
    /// <summary>
    /// Id pairs for the current element: a name at each even slot and its value in the next odd
    /// slot, so pair n sits at 2n and 2n+1. Null before the first element, and cleared on every
    /// advance until an element record fills it again.
    /// </summary>
    private ushort[] attributeIds;
    private int depth;
    /// <summary>
    /// The three tables form one id space in this order: ints, then floats, then strings (see
    /// GetStringValue).
    /// </summary>
    private int[] intTable;
    private float[] floatTable;
    private string[] stringTable;
    /// <summary>
    /// Interns every string handed out by GetString, so equal names come back as the same instance.
    /// </summary>
    private NameTable nameTable = new NameTable();
    private ReadState readState;
    /// <summary>
    /// -1 before the first Read; advanced once per node record consumed.
    /// </summary>
    private int nodeIndex = -1;
    /// <summary>
    /// Selected attribute pair, or -1 while positioned on the element itself.
    /// </summary>
    private int attributeIndex = -1;
    /// <summary>
    /// Which view of the current record is active; some of these views are produced without reading
    /// the stream.
    /// </summary>
    private NodeState nodeState;
    private const ushort INVALID_VALUE_ID = ushort.MaxValue;
    /// <summary>
    /// Inflates the caller's stream; reader decodes node records from it, so both stay open until
    /// Close.
    /// </summary>
    private InflaterInputStream inflaterStream;
    private BinaryReader reader;

    /// <summary>
    /// Same as the constructor, so the preamble is read immediately.
    /// </summary>
    public static BinaryXmlReader Create(Stream stream)
    {
        return new BinaryXmlReader(stream);
    }

    /// <summary>
    /// Linear search over the even slots that resolves each name id to text, returning the pair
    /// index and not the array slot. With ids [n0,v0,n1,v1] and n1 matching, i is 2 and 1 is
    /// returned. Gives -1 when there are no attributes or no match; with duplicate names the first
    /// one wins.
    /// </summary>
    private int FindAttributeIndex(string name)
    {
        if (this.attributeIds != null)
        {
            for (int i = 0; i < this.attributeIds.Length; i += 2)
            {
                if (this.GetStringValue(this.attributeIds[i]) == name)
                {
                    return i / 2;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Same as GetStringValue, but interned through the name table.
    /// </summary>
    private string GetString(ushort id)
    {
        return this.nameTable.Add(this.GetStringValue(id));
    }

    /// <summary>
    /// Maps an id into the combined tables by subtracting each table's length in turn. With 2 ints
    /// and 1 float, id 1 is intTable[1], id 2 is floatTable[0] and id 3 is stringTable[0]. Ids past
    /// all three tables throw IndexOutOfRangeException from the string table.
    /// </summary>
    private string GetStringValue(ushort id)
    {
        int index = id;
        if (index < this.intTable.Length)
        {
            return this.intTable[index].ToString();
        }
        index -= this.intTable.Length;
        if (index < this.floatTable.Length)
        {
            // Floats are formatted with the invariant culture, so the decimal separator doesn't
            // depend on the machine's locale.
            return this.floatTable[index].ToString(CultureInfo.InvariantCulture);
        }
        index -= this.floatTable.Length;
        return this.stringTable[index];
    }

    /// <summary>
    /// Range check on pair indices, which is why the bound is half the array length.
    /// </summary>
    private bool IsValidAttributeIndex(int index)
    {
        return ((this.attributeIds != null) && ((index >= 0) && (index < (this.attributeIds.Length / 2))));
    }

    private bool IsValidNodeIndex(int index)
    {
        return ((index >= 0) && (index < this.nodeCount));
    }

    /// <summary>
    /// Preamble layout, each count a 16-bit value read with the ReadBe helpers: the int count and
    /// ints, the float count and floats, then the string count and strings. Each string is prefixed
    /// by a 16-bit byte length and decoded as UTF-8; the record count comes last. This must run
    /// before any Read, because node records follow it directly in the stream.
    /// </summary>
    private void ReadPreamble()
    {
        ushort num = this.reader.ReadBeUInt16();
        this.intTable = new int[num];
        for (ushort i = 0; i < num; i++)
        {
            this.intTable[i] = this.reader.ReadBeInt32();
        }
        ushort num3 = this.reader.ReadBeUInt16();
        this.floatTable = new float[num3];
        for (ushort j = 0; j < num3; j++)
        {
            this.floatTable[j] = this.reader.ReadBeSingle();
        }
        ushort num5 = this.reader.ReadBeUInt16();
        this.stringTable = new string[num5];
        Encoding encoding = Encoding.UTF8;
        for (ushort k = 0; k < num5; k++)
        {
            ushort count = this.reader.ReadBeUInt16();
            byte[] bytes = this.reader.ReadBytes(count);
            this.stringTable[k] = encoding.GetString(bytes);
        }
        this.nodeCount = this.reader.ReadBeUInt16();
    }

    /// <summary>
    /// Puts every field into the closed state, so Read returns false and NodeType reports None. It
    /// then closes the binary reader before the inflater.
    /// </summary>
    public override void Close()
    {
        this.readState = ReadState.Closed;
        this.nodeId = 0xffff;
        this.bodyId = 0xffff;
        this.attributeIds = null;
        this.nodeState = NodeState.None;
        this.nodeIndex = -1;
        this.attributeIndex = -1;
        this.depth = -1;
        this.reader.Close();
        this.inflaterStream.Close();
    }

    /// <summary>
    /// i is a pair index; the value id is the odd slot after the name.
    /// </summary>
    public override string GetAttribute(int i)
    {
        if (!this.IsValidAttributeIndex(i))
        {
            throw new ArgumentOutOfRangeException();
        }
        return this.GetString(this.attributeIds[(i * 2) + 1]);
    }

    /// <summary>
    /// Returns null rather than throwing when the name is absent.
    /// </summary>
    public override string GetAttribute(string name)
    {
        int index = this.FindAttributeIndex(name);
        if (index != -1)
        {
            return this.GetString(this.attributeIds[(index * 2) + 1]);
        }
        return null;
    }

    /// <summary>
    /// This reader carries no namespaces, so namespaced lookups never find anything.
    /// </summary>
    public override string GetAttribute(string name, string namespaceURI)
    {
        return null;
    }

    public override string LookupNamespace(string prefix)
    {
        return string.Empty;
    }

    /// <summary>
    /// Only selects the pair; Value and LocalName read it through attributeIndex.
    /// </summary>
    public override void MoveToAttribute(int i)
    {
        if (!this.IsValidAttributeIndex(i))
        {
            throw new ArgumentOutOfRangeException();
        }
        this.nodeState = NodeState.Attribute;
        this.attributeIndex = i;
    }

    public override bool MoveToAttribute(string name)
    {
        int index = this.FindAttributeIndex(name);
        if (index != -1)
        {
            this.attributeIndex = index;
            this.nodeState = NodeState.Attribute;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the empty namespace can match, since no node carries a namespace.
    /// </summary>
    public override bool MoveToAttribute(string name, string namespaceName)
    {
        if (namespaceName == string.Empty)
        {
            return this.MoveToAttribute(name);
        }
        return false;
    }

    /// <summary>
    /// Returns false when no attribute is selected.
    /// </summary>
    public override bool MoveToElement()
    {
        if (this.attributeIndex >= 0)
        {
            this.attributeIndex = -1;
            this.nodeState = NodeState.Element;
            return true;
        }
        return false;
    }

    public override bool MoveToFirstAttribute()
    {
        if ((this.attributeIds != null) && (this.attributeIds.Length > 0))
        {
            this.attributeIndex = 0;
            this.nodeState = NodeState.Attribute;
            return true;
        }
        return false;
    }

    /// <summary>
    /// From the element (index -1) this selects pair 0, so it also works as a first move.
    /// </summary>
    public override bool MoveToNextAttribute()
    {
        int index = this.attributeIndex + 1;
        if (this.IsValidAttributeIndex(index))
        {
            this.attributeIndex = index;
            this.nodeState = NodeState.Attribute;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps ReadInternal's result onto ReadState. True moves Initial to Interactive, and false sets
    /// EndOfFile, after which every call returns false. Closed or failed readers return false
    /// without touching the stream.
    /// </summary>
    public override bool Read()
    {
        switch (this.readState)
        {
            case ReadState.EndOfFile:
            case ReadState.Error:
            case ReadState.Closed:
                return false;

            case ReadState.Initial:
            case ReadState.Interactive:
            {
                bool flag = this.ReadInternal();
                if (!flag)
                {
                    this.readState = ReadState.EndOfFile;
                }
                else
                {
                    this.readState = ReadState.Interactive;
                }
                return flag;
            }
        }
        return false;
    }

    /// <summary>
    /// Advances one step of the state machine. Before consuming a record it may emit a node built
    /// from the current element: Text when the body value is non-empty, then, after that Text, an
    /// EndElement when the element has no children. A leaf with body "x" therefore yields Element,
    /// Text, EndElement, while a leaf with an empty body yields only Element, reported as
    /// IsEmptyElement. Elements with children get their EndElement from a later record whose body
    /// id is 0xffff.
    /// </summary>
    private bool ReadInternal()
    {
        if (this.nodeIndex >= this.nodeCount)
        {
            return false;
        }
        if (this.nodeIndex >= 0)
        {
            switch (this.nodeState)
            {
                case NodeState.Element:
                case NodeState.Attribute:
                case NodeState.AttributeText:
                    // Also reached while positioned on an attribute or its value, so Read from
                    // there continues with the element's content.
                    if (this.GetStringValue(this.bodyId) != string.Empty)
                    {
                        this.nodeState = NodeState.Text;
                        return true;
                    }
                    break;

                case NodeState.Text:
                    // With children, the Text falls through, and the next record read is the first
                    // child.
                    if (this.childCount == 0)
                    {
                        this.nodeState = NodeState.EndElement;
                        return true;
                    }
                    break;
            }
        }
        // Leaving a node that has children means the next record is one level deeper.
        if ((this.nodeIndex >= 0) && (this.childCount > 0))
        {
            this.depth++;
        }
        this.nodeIndex++;
        // Attribute selection belongs to the record being left, so it is cleared before the next
        // one is read.
        this.attributeIndex = -1;
        this.attributeIds = null;
        // All nodeCount records are consumed; EOF now reports true.
        if (this.nodeIndex == this.nodeCount)
        {
            this.nodeState = NodeState.None;
            return false;
        }
        this.nodeId = this.reader.ReadBeUInt16();
        this.bodyId = this.reader.ReadBeUInt16();
        // Element record: a child count, a one-byte attribute count (so at most 255 attributes)
        // and that many name/value id pairs.
        if (this.bodyId != 0xffff)
        {
            this.childCount = this.reader.ReadBeUInt16();
            byte num = this.reader.ReadByte();
            this.attributeIds = new ushort[num * 2];
            for (int i = 0; i < num; i++)
            {
                this.attributeIds[i * 2] = this.reader.ReadBeUInt16();
                this.attributeIds[(i * 2) + 1] = this.reader.ReadBeUInt16();
            }
            this.nodeState = NodeState.Element;
            return true;
        }
        // A 0xffff body marks a closing record; depth drops before it is reported.
        this.depth--;
        this.nodeState = NodeState.EndElement;
        return true;
    }

    /// <summary>
    /// Steps into the attribute's value as a Text node; a second call returns false, because each
    /// attribute has only one text part.
    /// </summary>
    public override bool ReadAttributeValue()
    {
        if (this.nodeState == NodeState.Attribute)
        {
            this.nodeState = NodeState.AttributeText;
            return true;
        }
        return false;
    }

    public override void ResolveEntity()
    {
    }

    /// <summary>
    /// Reads the preamble eagerly, so a malformed header fails here rather than in Read.
    /// </summary>
    public BinaryXmlReader(Stream stream)
    {
        this.inflaterStream = new InflaterInputStream(stream);
        this.reader = new BinaryReader(this.inflaterStream);
        this.ReadPreamble();
    }

    public override int AttributeCount
    {
        get
        {
            return ((this.attributeIds != null) ? (this.attributeIds.Length / 2) : 0);
        }
    }

    public override string BaseURI
    {
        get
        {
            return string.Empty;
        }
    }

    public override bool CanReadBinaryContent
    {
        get
        {
            return false;
        }
    }

    public override bool CanReadValueChunk
    {
        get
        {
            return false;
        }
    }

    public override bool CanResolveEntity
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Attributes and body text sit one level below their element, and an attribute's value text
    /// two levels below.
    /// </summary>
    public override int Depth
    {
        get
        {
            switch (this.nodeState)
            {
                case NodeState.Attribute:
                case NodeState.Text:
                    return (this.depth + 1);

                case NodeState.AttributeText:
                    return (this.depth + 2);
            }
            return this.depth;
        }
    }

    /// <summary>
    /// True only after the last record has been consumed.
    /// </summary>
    public override bool EOF
    {
        get
        {
            return (this.nodeIndex == this.nodeCount);
        }
    }

    public override bool HasAttributes
    {
        get
        {
            return ((this.nodeState == NodeState.Element) && ((this.attributeIds != null) && (this.attributeIds.Length > 0)));
        }
    }

    public override bool HasValue
    {
        get
        {
            switch (this.nodeState)
            {
                case NodeState.Element:
                case NodeState.Attribute:
                case NodeState.AttributeText:
                case NodeState.Text:
                    return true;
            }
            return false;
        }
    }

    public override bool IsDefault
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Agrees with ReadInternal, which emits no EndElement for an element that has neither children
    /// nor body text.
    /// </summary>
    public override bool IsEmptyElement
    {
        get
        {
            return ((this.nodeState == NodeState.Element) && ((this.childCount == 0) && (this.GetStringValue(this.bodyId) == string.Empty)));
        }
    }

    public override string this[int i]
    {
        get
        {
            return this.GetAttribute(i);
        }
    }

    public override string this[string name]
    {
        get
        {
            return this.GetAttribute(name);
        }
    }

    public override string this[string name, string namespaceURI]
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Text nodes have no name. An end element takes its name id from its own closing record or,
    /// for a leaf, from the element record.
    /// </summary>
    public override string LocalName
    {
        get
        {
            switch (this.nodeState)
            {
                case NodeState.Element:
                case NodeState.EndElement:
                    return this.GetString(this.nodeId);

                case NodeState.Attribute:
                    return this.GetString(this.attributeIds[this.attributeIndex * 2]);
            }
            return string.Empty;
        }
    }

    public override string Name
    {
        get
        {
            return this.LocalName;
        }
    }

    public override string NamespaceURI
    {
        get
        {
            return string.Empty;
        }
    }

    public override XmlNameTable NameTable
    {
        get
        {
            return this.nameTable;
        }
    }

    public override XmlNodeType NodeType
    {
        get
        {
            switch (this.nodeState)
            {
                case NodeState.Element:
                    return XmlNodeType.Element;

                case NodeState.Attribute:
                    return XmlNodeType.Attribute;

                case NodeState.AttributeText:
                case NodeState.Text:
                    return XmlNodeType.Text;

                case NodeState.EndElement:
                    return XmlNodeType.EndElement;
            }
            return XmlNodeType.None;
        }
    }

    public override string Prefix
    {
        get
        {
            return string.Empty;
        }
    }

    public override ReadState ReadState
    {
        get
        {
            return this.readState;
        }
    }

    public override XmlReaderSettings Settings
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// An attribute and its value text both return the value id of the selected pair; Text returns
    /// the element's body.
    /// </summary>
    public override string Value
    {
        get
        {
            switch (this.nodeState)
            {
                case NodeState.Attribute:
                case NodeState.AttributeText:
                    return this.GetString(this.attributeIds[(this.attributeIndex * 2) + 1]);

                case NodeState.Text:
                    return this.GetString(this.bodyId);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Views of the current record; Text, and the EndElement of a leaf element, have no record of
    /// their own.
    /// </summary>
    private enum NodeState
    {
        None,
        Element,
        Attribute,
        AttributeText,
        Text,
        EndElement
    }
}
