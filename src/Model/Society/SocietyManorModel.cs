using System;
using LitJson;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;

namespace Galletor.Hunter.Model.Society
{
    /// <summary>
    /// Guild territory (GulidFight) state: the daily fight window from initGame and the manor data
    /// fetched by the manor panel.
    /// </summary>
    public class SocietyManorModel : Singleton<SocietyManorModel>
    {
        /// <summary>Server seconds; from initGame gulidFight.startTime / endTime.</summary>
        public int ManorStartTime;
        public int ManorEndTime;

        /// <summary>Reply data of GulidFight.main, kept by the manor panel.</summary>
        public JsonData ManorVO { get; set; }

        /// <summary>Reply data of GulidFight.getMyTeam (null when not in a team).</summary>
        public JsonData MyTeamVO { get; set; }

        /// <summary>
        /// Forgets the manor data (logout); with clearTime the fight window is forgotten too.
        /// </summary>
        public void SetVONull(bool clearTime)
        {
            ManorVO = null;
            MyTeamVO = null;
            if (clearTime)
            {
                ManorStartTime = 0;
                ManorEndTime = 0;
            }
        }

        /// <summary>The leader of the player's territory team (MyTeamVO.leaderId), 0 without a team.</summary>
        public int GetLeaderId()
        {
            return MyTeamVO == null ? 0 : (int)MyTeamVO["leaderId"];
        }

        public void CancelMatch()
        {
            HTTP.JsonAct(UrlConfig.GULIDFIGHT_CANCEL, null, response => { });
        }
    }
}
