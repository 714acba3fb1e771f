namespace Scripter2K5
{
    /// <summary>
    /// Where XMLClass.InsertWhiteSpace and XMLClass.AddXMLNode place the new node relative to the
    /// current node.
    /// </summary>
    public enum InsertPosition
    {
        InsertAfter, InsertBefore, InsertFirst, InsertLast
    };
}
