/// <summary>Page size and current page for pagination.</summary>
public sealed class PagingInfo
{
    private int rowsPerPage;
    private int currentPageIndex;

    public PagingInfo() { }

    public int PageSize { get => rowsPerPage; set => rowsPerPage = value; }
    public int CurrentPage { get => currentPageIndex; set => currentPageIndex = value; }
}
