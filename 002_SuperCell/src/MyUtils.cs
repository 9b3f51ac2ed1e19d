using System;

namespace SuperCell;

public static class MyUtils
{
    public static String RemoveDiacritic(String text)
    {
        // Round-trips through ISO-8859-8 bytes, then decodes those bytes as UTF-8.
        byte[] b = System.Text.Encoding.GetEncoding("ISO-8859-8").GetBytes(text); // byte string
        return System.Text.Encoding.UTF8.GetString(b);
    }
}
