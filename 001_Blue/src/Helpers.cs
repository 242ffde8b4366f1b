/*
 * Fetches a URL with a blocking request and returns the whole response body as one string, closing
 * reader, stream and response first.
 */
using System.IO;
using System.Net;

public static class Helpers
{
    public static string GetWebResponse(string url)
    {
        WebRequest request = HttpWebRequest.Create(url);
        HttpWebResponse response = (HttpWebResponse)request.GetResponse();

        Stream responseStream = response.GetResponseStream();
        StreamReader readStream = new StreamReader(responseStream);

        string content = readStream.ReadToEnd();

        readStream.Close();
        responseStream.Close();
        response.Close();

        return content;
    }
}
