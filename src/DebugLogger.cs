/*
 * Prints each message to the console, prefixed by the current local time down to microseconds.
 */
using System;

public class DebugLogger
{
    private static DateTime m_dateTime;

    public static void log(String mes) {
        m_dateTime = DateTime.Now;
        String sMes = m_dateTime.ToString("d.MM.yyyy HH:mm:ss.ffffff") + " : " + mes;

        Console.WriteLine(sMes);
    }
}
