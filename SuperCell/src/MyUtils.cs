using System;

namespace SuperCell;

public static class MyUtils
{
    public static String RemoveDiacritic(String text)
    {
        // Round-trips through ISO-8859-8 bytes, the same code page both ways.
        byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-8").GetBytes(text); // byte string
        return System.Text.Encoding.GetEncoding("ISO-8859-8").GetString(b);
    }
}
