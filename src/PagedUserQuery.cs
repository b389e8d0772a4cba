/// <summary>
/// Holds an email filter plus a page size and current page number for a paged query.
/// </summary>
public sealed class PagedUserQuery
{
    public string Email { get; set; }
    public int PageSize { get; set; }
    public int CurrentPage { get; set; }
}
