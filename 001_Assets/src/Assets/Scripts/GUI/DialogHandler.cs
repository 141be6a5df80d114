/// <summary>
/// Callback that receives a dialog's result as a DialogResult.
/// </summary>
public delegate void DialogHandler(DialogResult result);
