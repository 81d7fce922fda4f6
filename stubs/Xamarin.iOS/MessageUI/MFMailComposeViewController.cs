// Stand-in for iOS: MessageUI's mail composer. There is no mail account on this machine, so CanSendMail is false;
// the composer still keeps what it is given.
using System;
using Foundation;
using UIKit;

namespace MessageUI
{
	public enum MFMailComposeResult : long
	{
		Cancelled,
		Saved,
		Sent,
		Failed
	}

	public class MFComposeResultEventArgs : EventArgs
	{
		public MFMailComposeResult Result { get; private set; }
	}

	[Register("MFMailComposeViewController", true)]
	public class MFMailComposeViewController : UINavigationController
	{
		public MFMailComposeViewController()
		{
		}

		public static bool CanSendMail
		{
			get { return false; }
		}

		public string Subject { get; private set; }

		public string[] ToRecipients { get; private set; }

		public string MessageBody { get; private set; }

		public bool IsHtml { get; private set; }

		public virtual void SetSubject(string subject)
		{
			Subject = subject;
		}

		public virtual void SetToRecipients(string[] recipients)
		{
			ToRecipients = recipients;
		}

		public virtual void SetMessageBody(string body, bool isHtml)
		{
			MessageBody = body;
			IsHtml = isHtml;
		}
	}
}
