/*
 * Fills one dungeon row from a SenceCopyItemVO: SetData keeps the dungeon id, works out the
 * attempts left and writes the name, level limit and left/limit count into the three texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.SenceCopy;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// One dungeon row: name, level limit and today's attempts left (limit_time - count).
    /// </summary>
    public class SenceCopyItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Level;
        public Text Txt_Times;

        public int Sid { get; private set; }

        public int LastTime { get; private set; }

        public void SetData(SenceCopyItemVO vo)
        {
            Sid = vo.sid;
            // Attempts left are the configured limit minus today's count; with limit_time 5 and
            // count 2, LastTime is 3 and the row reads 3/5.
            LastTime = vo.Config.limit_time - vo.count;
            Txt_Name.text = vo.Config.name;
            Txt_Level.text = "Lv." + vo.Config.limit_level;
            Txt_Times.text = string.Format("{0}/{1}", LastTime, vo.Config.limit_time);
        }
    }
}
