/*
 * Holds mail server settings, sender credentials and message content. The constructor empties all
 * strings, sets SMTPPort to 587 and sets UseSSL to false, so a caller connecting to a server with
 * other requirements must override them.
 */
namespace SoldaVel.EntityMain.Common.Email
{
    public class eEmail
    {

        public eEmail()
        {
            this.EmailServer = "";
            this.EmailAddress = "";
            this.EmailPassword = "";
            this.EmailUserName = "";
            this.MailContent = "";
            this.SMTPPort = 587;
            this.UseSSL = false;
        }

        public string EmailServer { get; set; }

        public string EmailAddress { get; set; }

        public string EmailUserName { get; set; }

        public string EmailPassword { get; set; }

        public int SMTPPort { get; set; }

        public bool UseSSL { get; set; }

        public string MailContent { get; set; }
    }
}
