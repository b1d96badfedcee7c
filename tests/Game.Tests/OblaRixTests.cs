using OblaRix;
using WB_Json;
using Xunit;

public class OblaRixTests
{
    [Fact]
    public void SecureValuesRoundTrip()
    {
        INT i = 123456;
        Assert.Equal(123456, (int)i);
        LONG l = new LONG(9876543210L);
        Assert.Equal(9876543210L, (long)l);
        FLOAT f = new FLOAT(2.5f);
        Assert.Equal(2.5f, (float)f);
    }
}
