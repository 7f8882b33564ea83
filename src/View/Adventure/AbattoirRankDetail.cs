/*
 * Fills one leaderboard row from an AbattoirMemberVO. It sets the VIP frame and number sprite,
 * then writes level, name, power, score and rank, each wrapped in one rich-text color chosen from
 * the rank.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Adventure;

namespace Galletor.Hunter.View.Adventure
{
	public class AbattoirRankDetail:MonoBehaviour
	{
        public GameObject VipGO;

        public Text LevelText;
        public Text NameText;
        public Text BattleNumText;
        public Text ScoreText;
        public Text RankText;

        /// <summary>
        /// With showColor false, every row uses #57F10B. With it true, rank 1 gets #FF7800, rank 2
        /// gets #E30BFD, rank 3 keeps #57F10B, and any other rank, such as 5, gets #FFFFFF.
        /// </summary>
        public void Init(AbattoirMemberVO info,bool showColor)
        {
            if (info.viplv > 0)
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            else
            {
                VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);
            }
            // Only Num/0 shows the number, so viplv 12 loads the single sprite icon/VipNum/12,
            // named after the whole level.
            VipGO.transform.FindChild("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + info.viplv);
            string color = "#57F10B";
            if (showColor)
            {
                if (info.rank == 1)
                {
                    color = "#FF7800";
                }
                else if (info.rank == 2)
                {
                    color = "#E30BFD";
                }
                else if (info.rank == 3)
                {
                    color = "#57F10B";
                }
                else
                {
                    color = "#FFFFFF";
                }
            }
            LevelText.text = string.Format("<color={0}>LV{1}</color>", color, info.lv);
            NameText.text = string.Format("<color={0}>{1}</color>", color, info.name);
            BattleNumText.text = string.Format("<color={0}>{1}</color>", color, info.fightVal);
            ScoreText.text = string.Format("<color={0}>{1}</color>", color, info.score);
            RankText.text = string.Format("<color={0}>第{1}名</color>", color, info.rank);
        }
	}
}
