/*
 * Opens the device's mail client with a message ready to send, by building a mailto URL with the
 * subject and body escaped.
 */
using UnityEngine;
public static class ICMailer
{
    public static void Send(string toEmail, string subject, string body)
    {
        subject = MyEscapeURL(subject);
        body = MyEscapeURL(body);
        Application.OpenURL("mailto:" + toEmail + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as '+', which mail clients show literally in mailto fields, so
        // '+' is replaced with %20. A literal plus sign in the input is already encoded as %2B, so
        // this swap does not change it.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
