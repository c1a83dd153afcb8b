/*
 * Encodes a text of 5,034 characters with AES.Encode and checks that AES.Decode gives all of it
 * back, not just a first part.
 */
using System;
using Xunit;

public class AESTests
{
    [Fact]
    public void DecodeReturnsTheWholeOfALongText()
    {
        string key = Convert.ToBase64String(new byte[32]);
        string iv = Convert.ToBase64String(new byte[16]);
        string text = new string('x', 4000) + "end of a text longer than one read" + new string('y', 1000);

        string cipher = AES.Encode(text, iv, key);

        Assert.Equal(text, AES.Decode(cipher, iv, key));
    }
}
