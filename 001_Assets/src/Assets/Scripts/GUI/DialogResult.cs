/// <summary>
/// Ok and Yes are aliases of Positive, so all three compare equal.
/// </summary>
public enum DialogResult
{
	Positive,
	Negative,
	Cancel,
	Ok = Positive,
	Yes = Positive
}
