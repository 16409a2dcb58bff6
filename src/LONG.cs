/// <summary>
/// Holder of one of Record's values.
/// </summary>
public class LONG
{
    private long mValue;

    public LONG( long _v )
    {
        mValue = _v;
    }
    public void Set( long _v )
    {
        mValue = _v;
    }
    public long Get()
    {
        return mValue;
    }
}
