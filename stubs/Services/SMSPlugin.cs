// Stand-in for the Android SMS device plugin: prints the message it would send. Replies reach the
// game only as AndroidSMSReceived messages that the host is told to send.
using System;

public class SMSPlugin
{
	static public void SendSMS(string number, string text)
	{
		Console.WriteLine("SMS to " + number + ": " + text);
	}
}
