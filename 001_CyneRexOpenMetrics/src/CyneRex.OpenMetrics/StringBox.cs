internal sealed class StringBox
{
	private string storedValue;

	public string GetValue()
	{
		return storedValue;
	}

	public void SetValue(string value)
	{
		storedValue = value;
	}
}
