/*
 * Wraps an XmlReader and writes a Unity log line for most forwarded method calls, showing the
 * arguments and the result, to trace how parsing code walks a document. Properties and indexers
 * pass values straight through. DebugProperty is the single point where property reads could be
 * reported, but it returns the value unchanged. Most methods run the base call first and log
 * afterwards, so the log shows what the caller received. ReadSubtree wraps the returned reader
 * through Decorate, so tracing continues inside subtrees.
 */
using System.Xml;
using UnityEngine;

public class DebugXmlReader : XmlReaderDecorator
{
    /// <summary>
    /// The target is handed to XmlReaderDecorator, and every override below reaches it through the
    /// base members.
    /// </summary>
    public DebugXmlReader(XmlReader target) : base(target) {}
    /// <summary>
    /// Returning a DebugXmlReader keeps any reader produced through Decorate, such as the one from
    /// ReadSubtree, traced as well.
    /// </summary>
    protected override XmlReader Decorate(XmlReader target) { return new DebugXmlReader(target); }

    /// <summary>
    /// Takes the property name so reads could be reported, but logs nothing and returns the result
    /// as is.
    /// </summary>
    T DebugProperty<T>(string name, T result) {
        return result;
    }

    /// <summary>
    /// Every traced call goes through here, so changing where the trace goes, or filtering it,
    /// needs changes only in this method.
    /// </summary>
    void DebugMethod(string s) {
        UnityEngine.Debug.Log(s);
    }

    public override int AttributeCount { get { return DebugProperty("AttributeCount", base.AttributeCount); } }
    public override string BaseURI { get { return DebugProperty("BaseURI", base.BaseURI); } }
    public override int Depth { get { return DebugProperty("Depth", base.Depth); } }
    public override bool EOF { get { return DebugProperty("EOF", base.EOF); } }
    public override bool HasValue { get { return DebugProperty("HasValue", base.HasValue); } }
    public override bool IsDefault { get { return DebugProperty("IsDefault", base.IsDefault); } }
    public override bool IsEmptyElement { get { return DebugProperty("IsEmptyElement", base.IsEmptyElement); } }
    /// <summary>
    /// The indexers, like Settings below, skip DebugProperty entirely and return the base value
    /// without logging.
    /// </summary>
    public override string this[int i] { get { string r = base[i]; return r; } }
    public override string this[string name] { get { string r = base[name]; return r; } }
    public override string this[string name, string namespaceURI] { get { string r = base[name, namespaceURI]; return r; } }
    public override string LocalName { get { return DebugProperty("LocalName", base.LocalName); } }
    public override string Name { get { return DebugProperty("Name", base.Name); } }
    public override string NamespaceURI { get { return DebugProperty("NamespaceURI", base.NamespaceURI); } }
    public override XmlNameTable NameTable { get { return DebugProperty("NameTable", base.NameTable); } }
    public override XmlNodeType NodeType { get { return DebugProperty("NodeType", base.NodeType); } }
    public override string Prefix { get { return DebugProperty("Prefix", base.Prefix); } }
    public override char QuoteChar { get { return DebugProperty("QuoteChar", base.QuoteChar); } }
    public override ReadState ReadState { get { return DebugProperty("ReadState", base.ReadState); } }
    public override XmlReaderSettings Settings { get { return base.Settings; } }
    public override string Value { get { return DebugProperty("Value", base.Value); } }
    public override string XmlLang { get { return DebugProperty("XmlLang", base.XmlLang); } }
    public override XmlSpace XmlSpace { get { return DebugProperty("XmlSpace", base.XmlSpace); } }

    /// <summary>
    /// Logged before the call because Close returns nothing to report.
    /// </summary>
    public override void Close() { DebugMethod("Close"); base.Close(); }
    /// <summary>
    /// string.Format prints a null attribute value as an empty string, so a line ending in "-&gt; "
    /// means the attribute is missing or empty.
    /// </summary>
    public override string GetAttribute(int i) { string r = base.GetAttribute(i); DebugMethod(string.Format("GetAttribute({0}) -> {1}", i, r)); return r; }
    public override string GetAttribute(string name) { string r = base.GetAttribute(name); DebugMethod(string.Format("GetAttribute({0}) -> {1}", name, r)); return r; }
    public override string GetAttribute(string name, string namespaceURI) { string r = base.GetAttribute(name, namespaceURI); DebugMethod(string.Format("GetAttribute({0}, {1}) -> {2}", name, namespaceURI, r)); return r; }
    public override bool IsStartElement() { bool r = base.IsStartElement(); DebugMethod(string.Format("IsStartElement() -> {0}", r)); return r; }
    public override bool IsStartElement(string name) { bool r = base.IsStartElement(name); DebugMethod(string.Format("IsStartElement({0}) -> {1}", name, r)); return r; }
    public override bool IsStartElement(string name, string namespaceName) { bool r = base.IsStartElement(name, namespaceName); DebugMethod(string.Format("IsStartElement({0}, {1}) -> {2}", name, namespaceName, r)); return r; }
    public override string LookupNamespace(string prefix) { string r = base.LookupNamespace(prefix); DebugMethod(string.Format("LookupNamespace({0}) -> {1}", prefix, r)); return base.LookupNamespace(prefix); }
    /// <summary>
    /// This overload returns void, so only the index is logged, before the move.
    /// </summary>
    public override void MoveToAttribute(int i) { DebugMethod(string.Format("MoveToAttribute({0})", i)); base.MoveToAttribute(i); PrintReaderState(); }
    public override bool MoveToAttribute(string name) { bool r = base.MoveToAttribute(name); DebugMethod(string.Format("MoveToAttribute({0}) -> {1}", name, r)); PrintReaderState(); return r; }
    public override bool MoveToAttribute(string name, string namespaceName) { bool r = base.MoveToAttribute(name, namespaceName); DebugMethod(string.Format("MoveToAttribute({0}, {1}) -> {2}", name, namespaceName, r)); PrintReaderState(); return r; }
    public override XmlNodeType MoveToContent() { XmlNodeType r = base.MoveToContent(); DebugMethod(string.Format("MoveToContent() -> {0}", r)); PrintReaderState(); return r; }
    public override bool MoveToElement() { bool r = base.MoveToElement(); DebugMethod(string.Format("MoveToElement() -> {0}", r)); PrintReaderState(); return r; }
    public override bool MoveToFirstAttribute() { bool r = base.MoveToFirstAttribute(); DebugMethod(string.Format("MoveToFirstAttribute() -> {0}", r)); PrintReaderState(); return r; }
    public override bool MoveToNextAttribute() { bool r = base.MoveToNextAttribute(); DebugMethod(string.Format("MoveToNextAttribute() -> {0}", r)); PrintReaderState(); return r; }
    /// <summary>
    /// Each Read adds a log entry, so tracing a large document produces one line per node visited.
    /// "-&gt; False" marks the end of input.
    /// </summary>
    public override bool Read() { bool r = base.Read(); DebugMethod(string.Format("Read() -> {0}", r)); PrintReaderState(); return r; }
    public override bool ReadAttributeValue() { bool r = base.ReadAttributeValue(); DebugMethod(string.Format("ReadAttributeValue() -> {0}", r)); PrintReaderState(); return r; }
    public override string ReadInnerXml() { string r = base.ReadInnerXml(); DebugMethod(string.Format("ReadInnerXml() -> {0}", r)); PrintReaderState(); return r; }
    public override string ReadOuterXml() { string r = base.ReadOuterXml(); DebugMethod(string.Format("ReadOuterXml() -> {0}", r)); PrintReaderState(); return r; }
    public override string ReadString() { string r = base.ReadString(); DebugMethod(string.Format("ReadString() -> {0}", r)); PrintReaderState(); return r; }
    /// <summary>
    /// Logged before the subtree reader is created and wrapped.
    /// </summary>
    public override XmlReader ReadSubtree() { DebugMethod("ReadSubtree"); return Decorate(base.ReadSubtree()); }
    public override void ResolveEntity() { DebugMethod("ResolveEntity"); base.ResolveEntity(); }

    /// <summary>
    /// Called after every move or read, but it has no body, so no reader state is printed.
    /// </summary>
    void PrintReaderState() {
    }

}
