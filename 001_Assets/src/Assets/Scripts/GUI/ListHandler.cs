/// <summary>
/// Callback that receives a selected KGUI and its index.
/// </summary>
public delegate void ListHandler(KGUI selected, int index);
