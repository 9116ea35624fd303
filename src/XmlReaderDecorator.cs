/*
 * Forwards every member it overrides to one wrapped XmlReader, so the decorator and the inner
 * reader share a single cursor and one node state. A subclass overrides only the members whose
 * behavior it changes, and every other call here reaches the inner reader as it is. Decorate is a
 * hook a subclass can override to wrap readers it hands out.
 */
using System.Xml;

/// <summary>
/// Base for readers that wrap another XmlReader: every member forwards to the wrapped reader, so
/// a subclass overrides only what it adds to.
/// </summary>
public abstract class XmlReaderDecorator : XmlReader
{
	/// <summary>
	/// The one reader every forwarded call goes to. It is set only in the constructor and never
	/// checked, so a null target makes the first forwarded call throw NullReferenceException.
	/// </summary>
	readonly XmlReader target;

	protected XmlReaderDecorator(XmlReader target)
	{
		this.target = target;
	}

	/// <summary>
	/// Lets a subclass wrap readers it hands out, such as a subtree reader. Returns the reader
	/// unchanged by default.
	/// </summary>
	protected virtual XmlReader Decorate(XmlReader target)
	{
		return target;
	}

	/// <summary>
	/// These properties report the inner reader's current node. If a subclass overrides Read to
	/// skip nodes, they still describe wherever the inner reader stands.
	/// </summary>
	public override int AttributeCount { get { return target.AttributeCount; } }
	public override string BaseURI { get { return target.BaseURI; } }
	public override int Depth { get { return target.Depth; } }
	public override bool EOF { get { return target.EOF; } }
	public override bool HasValue { get { return target.HasValue; } }
	public override bool IsDefault { get { return target.IsDefault; } }
	public override bool IsEmptyElement { get { return target.IsEmptyElement; } }
	public override string LocalName { get { return target.LocalName; } }
	public override string Name { get { return target.Name; } }
	public override string NamespaceURI { get { return target.NamespaceURI; } }
	public override XmlNameTable NameTable { get { return target.NameTable; } }
	public override XmlNodeType NodeType { get { return target.NodeType; } }
	public override string Prefix { get { return target.Prefix; } }
	public override char QuoteChar { get { return target.QuoteChar; } }
	public override ReadState ReadState { get { return target.ReadState; } }
	public override string Value { get { return target.Value; } }
	public override string XmlLang { get { return target.XmlLang; } }
	public override XmlSpace XmlSpace { get { return target.XmlSpace; } }
	public override XmlReaderSettings Settings { get { return target.Settings; } }

	public override string GetAttribute(int i) { return target.GetAttribute(i); }
	public override string GetAttribute(string name) { return target.GetAttribute(name); }
	public override string GetAttribute(string name, string namespaceURI) { return target.GetAttribute(name, namespaceURI); }
	public override string LookupNamespace(string prefix) { return target.LookupNamespace(prefix); }
	/// <summary>
	/// The MoveTo methods move the shared cursor, so properties read afterwards, such as Name or
	/// Value, see the attribute or element moved to.
	/// </summary>
	public override bool MoveToAttribute(string name) { return target.MoveToAttribute(name); }
	public override bool MoveToAttribute(string name, string ns) { return target.MoveToAttribute(name, ns); }
	public override XmlNodeType MoveToContent() { return target.MoveToContent(); }
	public override bool MoveToElement() { return target.MoveToElement(); }
	public override bool MoveToFirstAttribute() { return target.MoveToFirstAttribute(); }
	public override bool MoveToNextAttribute() { return target.MoveToNextAttribute(); }
	public override bool IsStartElement() { return target.IsStartElement(); }
	/// <summary>
	/// ReadInnerXml, ReadOuterXml, ReadString and ReadSubtree below call the inner reader directly.
	/// They advance it with its own Read, not with a subclass's override of this one.
	/// </summary>
	public override bool Read() { return target.Read(); }
	public override bool ReadAttributeValue() { return target.ReadAttributeValue(); }
	public override string ReadInnerXml() { return target.ReadInnerXml(); }
	public override string ReadOuterXml() { return target.ReadOuterXml(); }
	public override string ReadString() { return target.ReadString(); }
	/// <summary>
	/// The subtree reader comes straight from the inner reader, so it reads the inner reader's
	/// nodes and not this decorator's.
	/// </summary>
	public override XmlReader ReadSubtree() { return target.ReadSubtree(); }
	public override void ResolveEntity() { target.ResolveEntity(); }
	/// <summary>
	/// Closing the decorator also closes the wrapped reader.
	/// </summary>
	public override void Close() { target.Close(); }
}
