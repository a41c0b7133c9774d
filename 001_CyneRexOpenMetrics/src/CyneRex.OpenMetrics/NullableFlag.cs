/// <summary>
/// Wraps a three-state flag: Default carries null, meaning no value was chosen, while the public
/// constructor sets an explicit true or false.
/// </summary>
internal sealed class NullableFlag
{
    private readonly bool? _flag;

    public static NullableFlag Default = new NullableFlag();

    private NullableFlag()
    {
    }

    public NullableFlag(bool useNotMaster)
    {
        _flag = useNotMaster;
    }

    public bool? Flag
    {
        get { return _flag; }
    }
}
