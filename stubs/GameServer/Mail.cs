// Stand-in for the game server: the player's mails for the run (Mail.main, Mail.getAward, Mail.deleteMail).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>The mails a new role finds waiting: {type, title, content, items (null: no attachment)}.</summary>
        static readonly JObject[] StartMails =
        {
            new JObject { ["type"] = 1, ["title"] = "欢迎来到游戏", ["content"] = "祝您游戏愉快！", ["items"] = null },
            new JObject { ["type"] = 2, ["title"] = "新手奖励", ["content"] = "请领取您的强化石。", ["items"] = new JArray { new JObject { ["itemId"] = 30001, ["num"] = 5 } } },
            new JObject { ["type"] = 2, ["title"] = "开服补偿", ["content"] = "请领取补偿。", ["items"] = new JArray { new JObject { ["itemId"] = 31000, ["num"] = 1 }, new JObject { ["itemId"] = 30000, ["num"] = 2 } } },
        };

        /// <summary>The account's mails [{id, ct, type, title, content, award}]: award is [] without attachment, {items} with one.</summary>
        JArray Mails(Account account)
        {
            JToken mails;
            if (account.State.TryGetValue("mail", out mails))
                return (JArray)mails;
            var list = new JArray();
            for (int i = 0; i < StartMails.Length; i++)
            {
                JToken items = StartMails[i]["items"];
                list.Add(new JObject
                {
                    ["id"] = i + 1, ["ct"] = Now - 3600 * (StartMails.Length - i), ["type"] = StartMails[i]["type"], ["title"] = StartMails[i]["title"],
                    ["content"] = StartMails[i]["content"], ["award"] = items.Type == JTokenType.Null ? new JArray() : new JObject { ["items"] = items.DeepClone() }
                });
            }
            account.State["mail"] = list;
            return list;
        }

        /// <summary>Sets a field of the mail with that title of the user with that uid (test set-up: send times).</summary>
        public void SetMailField(string uid, string title, string key, JToken value)
        {
            lock (gate)
                Mails(accountsByPuid.Values.First(a => (string)a.User?["uid"] == uid)).Cast<JObject>().First(m => (string)m["title"] == title)[key] = value;
        }

        JObject Act_Mail_main(Dictionary<string, string> form, Account account)
        {
            if (account?.User == null)
                return GameError("not logged in");
            return GameReply(new JObject { ["mailList"] = Mails(account).DeepClone() });
        }

        /// <summary>Takes the mail's attachment into the bag; the mail goes.</summary>
        JObject Act_Mail_getAward(Dictionary<string, string> form, Account account)
        {
            JObject mail = TakeMail(form, account, true);
            if (mail == null)
                return GameError("邮件不存在或没有附件");
            JObject change = AddItems(account, (JArray)mail["award"]["items"]);
            return GameReply(new JObject { ["award"] = mail["award"], ["packageChange"] = change });
        }

        /// <summary>Deletes a mail without attachment.</summary>
        JObject Act_Mail_deleteMail(Dictionary<string, string> form, Account account)
        {
            if (TakeMail(form, account, false) == null)
                return GameError("邮件不存在或附件未领取");
            return GameReply(new JObject { ["award"] = null, ["packageChange"] = null });
        }

        /// <summary>Removes the form's mailId, with or without attachment, from the account's mails (and the user's mailNum); null when there is none.</summary>
        JObject TakeMail(Dictionary<string, string> form, Account account, bool withAward)
        {
            if (account?.User == null)
                return null;
            JArray mails = Mails(account);
            var mail = mails.Cast<JObject>().FirstOrDefault(m => (string)m["id"] == Field(form, "mailId") && (m["award"] is JObject) == withAward);
            if (mail == null)
                return null;
            mails.Remove(mail);
            account.User["mailNum"] = mails.Count;
            return mail;
        }
    }
}
