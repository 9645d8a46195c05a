/*
 * Gathers the settings for one outgoing mail message as mutable properties: sender and reply
 * details, subject and body, three recipient lists, SMTP server and credentials, a timeout,
 * attachments and a send-or-display choice. It only holds data; nothing here sends mail or checks
 * values. String properties start as empty strings rather than null. The four list properties are
 * created on first read, so callers can add items straight away without a null check.
 */
using System.Collections.Generic;
using System.Net.Mail;

namespace SylaTra
{
    /// <summary>
    /// Chooses how a prepared message is handled; ScoSendParams starts with Send.
    /// </summary>
    public enum ScoTypeSend
    {
        Send,
        Display
    }

    public class ScoSendParams
    {
        private string _FromAddress = "";
        public string FromAddress
        {
            get { return _FromAddress; }
            set { _FromAddress = value; }
        }

        private string _ReplyName = "";
        public string ReplyName
        {
            get { return _ReplyName; }
            set { _ReplyName = value; }
        }

        private string _ReplyTo = "";
        public string ReplyTo
        {
            get { return _ReplyTo; }
            set { _ReplyTo = value; }
        }

        private string _Subject = "";
        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }

        private string _MailBody = "";
        public string MailBody
        {
            get { return _MailBody; }
            set { _MailBody = value; }
        }

        /// <summary>
        /// Stays null until ToEmail is first read; assigning null through the setter resets it, and
        /// the next read creates a new empty list.
        /// </summary>
        private List<string> _ToEmail;
        public List<string> ToEmail
        {
            get
            {
                if (_ToEmail == null)
                {
                    _ToEmail = new List<string>();
                }
                return _ToEmail;
            }
            // Stores the caller's list instance itself, so later changes made through that
            // reference show up here too.
            set { _ToEmail = value; }
        }

        /// <summary>
        /// Created on first read in the same way as ToEmail.
        /// </summary>
        private List<string> _ToCopyEmail;
        public List<string> ToCopyEmail
        {
            get
            {
                if (_ToCopyEmail == null)
                {
                    _ToCopyEmail = new List<string>();
                }
                return _ToCopyEmail;
            }
            set { _ToCopyEmail = value; }
        }

        /// <summary>
        /// Created on first read in the same way as ToEmail.
        /// </summary>
        private List<string> _ToBccEmail;
        public List<string> ToBccEmail
        {
            get
            {
                if (_ToBccEmail == null)
                {
                    _ToBccEmail = new List<string>();
                }
                return _ToBccEmail;
            }
            set { _ToBccEmail = value; }
        }

        private string _SmtpServer = "";
        public string SmtpServer
        {
            get { return _SmtpServer; }
            set { _SmtpServer = value; }
        }

        private bool _IsBodyHtml = false;
        public bool IsBodyHtml
        {
            get { return _IsBodyHtml; }
            set { _IsBodyHtml = value; }
        }

        private string _Paccount = "";
        public string Paccount
        {
            get { return _Paccount; }
            set { _Paccount = value; }
        }

        private string _Password = "";
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        private bool _PauthMode = false;
        public bool PauthMode
        {
            get { return _PauthMode; }
            set { _PauthMode = value; }
        }

        /// <summary>
        /// Defaults to 30; no range check is done here, so zero or negative values are stored as
        /// given.
        /// </summary>
        private int _TimeOut = 30;
        public int TimeOut
        {
            get { return _TimeOut; }
            set { _TimeOut = value; }
        }

        /// <summary>
        /// Created on first read in the same way as ToEmail.
        /// </summary>
        private List<string> _AttachedFiles;
        public List<string> AttachedFiles
        {
            get
            {
                if (_AttachedFiles == null)
                {
                    _AttachedFiles = new List<string>();
                }
                return _AttachedFiles;
            }
            set { _AttachedFiles = value; }
        }

        /// <summary>
        /// Defaults to Send, so TypeSend reads as Send unless it is assigned.
        /// </summary>
        private ScoTypeSend _TypeSend = ScoTypeSend.Send;
        public ScoTypeSend TypeSend
        {
            get { return _TypeSend; }
            set { _TypeSend = value; }
        }
    }
}
