using LitJson;

namespace Galletor.Hunter.Model.Mail
{
    /// <summary>
    /// One mail of Mail.main mailList. award is [] when the mail carries nothing, an object of
    /// rewards otherwise.
    /// </summary>
    public class MailVo
    {
        public int id;
        /// <summary>Send time, unix seconds.</summary>
        public int ct;
        public int type;
        public string title;
        public string content;
        public JsonData award;
    }
}
