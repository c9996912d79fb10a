namespace TIPortal
{
    /// <summary>
    /// Journals of the administrator pages; the value is the column count of the journal's grid
    /// </summary>
    public enum menu
    {
        AdminEvent = 3
    }
}
