/*
 * A scroll with its count and server-formatted start and expiration times.
 */
using System;

public class SchemaScroll
{
    public ScrollAsset name;
    public ScrollType type;
    public int count;
    public string start;
    public string expiration;

    private DateTime _expiration;
    private bool _isExpirationSetted;

    /// <summary>
    /// Returns the time left until expiration, expiration minus the corrected current UTC, negative
    /// once passed. The string is parsed once and cached; an empty expiration gives a zero span.
    /// </summary>
    public TimeSpan TimePassed
    {
        get
        {
            if(!_isExpirationSetted && expiration != string.Empty)
            {
				_isExpirationSetted = true;
                _expiration = TimeUtil.ParseToDateTime(expiration);
            }
            else if(expiration == string.Empty)            
                return new TimeSpan();

            return _expiration - TimeUtil.GetCorrectedUTCNow();
        }
    }

    public SchemaScroll()
    {
        name = ScrollAsset.Invalid;
        type = ScrollType.None;
        count = 0;
        start = string.Empty;
        expiration = string.Empty;
    }

    public SchemaScroll(ScrollAsset name, ScrollType type, int count)
    {
        this.name = name;
        this.type = type;
        this.count = count;
        start = string.Empty;
        expiration = string.Empty;
    }

    /// <summary>
    /// Stores the new time as a server string and clears the flag so the next TimePassed read
    /// parses it again.
    /// </summary>
    public void UpdateTime(DateTime expirationTime)
    {
        _isExpirationSetted = false;
        this.expiration = TimeUtil.DateTimeServerString(expirationTime);
    }
}
