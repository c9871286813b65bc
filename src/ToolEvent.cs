/// <summary>
/// Result handler of the tools' asynchronous calls (NetworkTool, CaptureTool): ok tells whether the
/// call succeeded, data is its result or the error text.
/// </summary>
public delegate void ToolEvent<T>(bool ok, T data);
