/// <summary>
/// class returns messages from Api   
/// </summary>
public sealed class ApiResponse
{
    public int result_code { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Data is typed object, so callers must convert it before use.
    /// </summary>
    public object Data { get; set; }
}
