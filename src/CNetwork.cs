/*
 * Reports whether a fixed web address can be opened, blocking the caller until the request
 * succeeds or throws.
 */
using System.Net;

public class CNetwork
{
    public static bool HasInternet()
    {
        try
        {
            using (var client = new WebClient())
            using (client.OpenRead("http://www.google.com"))
                return true;
        }
        catch
        {
            // Any exception, including DNS or timeout errors, counts as no connection.
            return false;
        }
    }
}
