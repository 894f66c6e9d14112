using LitJson;
using Xunit;

// The request encryption and the JSON option rules that every job's handler rests on.
public class CodecTests
{
    [Fact]
    public void encryptThenDecryptWithA16ByteKeyGivesTheText()
    {
        string key = "0123456789abcdef";
        string enc = JHCodeUtil.Encrypt("玩家 player|42", key);
        Assert.NotEqual("玩家 player|42", enc);
        Assert.Equal("玩家 player|42", JHCodeUtil.Decrypt(enc, key));
        // a text that doesn't fill its last block comes back without the padding
        Assert.Equal("player|7", JHCodeUtil.Decrypt(JHCodeUtil.Encrypt("player|7", key), key));
        Assert.NotEqual(enc, JHCodeUtil.Encrypt("玩家 player|42", "fedcba9876543210"));
    }

    [Fact]
    public void optionRulesOnPresentMissingAndNullKeys()
    {
        JsonData jd = JHJsonUtils.getJson("{\"n\":\"7\",\"s\":\"x\",\"z\":null,\"o\":{\"a\":1}}");
        Assert.Equal(7, JHJsonUtils.optionInt(jd, "n"));
        Assert.Equal(0, JHJsonUtils.optionInt(jd, "missing"));
        Assert.Equal(0, JHJsonUtils.optionInt(jd, "z"));
        Assert.Equal("x", JHJsonUtils.optionString(jd, "s"));
        Assert.Null(JHJsonUtils.optionString(jd, "missing"));
        Assert.Null(JHJsonUtils.optionString(jd, "z"));
        Assert.Equal("1", JHJsonUtils.optionJson(jd, "o")["a"].ToString());
        Assert.Null(JHJsonUtils.optionJson(null, "o"));
        // a body that isn't JSON (or ends in the server's NULs) is handled
        Assert.Null(JHJsonUtils.getJson("<html>"));
        Assert.NotNull(JHJsonUtils.getJson("{\"a\":1}\0\0"));
    }
}
