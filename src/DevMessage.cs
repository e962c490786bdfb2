/*
 * Builds one developer-facing text from an optional exception, an optional extra message and an
 * optional stack trace. Every constructor routes into BuildDisplayMessage, and the result is read
 * back through Message.
 */
using System;
using UnityEngine;

/// <summary>
/// Formats a standard or common message for developers, ala an Unhandled Exception
/// </summary>
internal class DevMessage
{
    private string m_message = string.Empty;

    public DevMessage(string message)
    {
        BuildDisplayMessage(null, message, false);
    }

    public DevMessage(string message, bool showTrace)
    {
        BuildDisplayMessage(null, message, showTrace);
    }

    public DevMessage(Exception e)
    {
        BuildDisplayMessage(e, string.Empty, true);
    }

    public DevMessage(Exception e, string message)
    {
        BuildDisplayMessage(e, message, true);
    }

    public DevMessage(Exception e, string message, bool showTrace)
    {
        BuildDisplayMessage(e, message, showTrace);
    }

    public string Message
    {
        get { return m_message; }
    }

    /// <summary>
    /// The message is built in two steps: first the text, then the trace. With no exception the
    /// text is the message alone. With an exception and an empty message it is just e.Message.
    /// Otherwise both are joined, so an exception "x" plus message "y" gives "Exception: x\n\ny".
    /// The trace is appended last whenever showTrace is set.
    /// </summary>
    private void BuildDisplayMessage(Exception e, string message, bool showTrace)
    {
        if (e == null)
            m_message = message;
        else
        {
            if (message == string.Empty)
                m_message = e.Message;
            else
                m_message = "Exception: " + e.Message + "\n\n" + message;
        }

        if (showTrace)
            m_message += Globals.GetStackTrace();
    }

    /// <summary>
    /// Two instances compare equal when their built text matches, whichever constructor produced
    /// them.
    /// </summary>
    public override bool Equals(object obj)
    {
        DevMessage msg = obj as DevMessage;
        if (msg == null)
            return false;
        return this.m_message == msg.Message;
    }																													   

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
