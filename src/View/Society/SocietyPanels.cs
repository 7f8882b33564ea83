using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.View.Society
{
    /// <summary>My guild: info and member list (Sociaty.getSociaty).</summary>
    public class SocietyMemberPanel : MonoBehaviour
    {
        public void InitSocietyMember(SocietyVO info, List<UserVO> members)
        {
            throw new NotImplementedException("guild: info and member list");
        }
    }

    /// <summary>Guild management: notice, join approval, applications, offices.</summary>
    public class SocietyInfoPanel : MonoBehaviour
    {
        public void InitPostView(SocietyVO info)
        {
            throw new NotImplementedException("guild: management panel");
        }

        public void SetApplyOpen(int needApply)
        {
            throw new NotImplementedException("guild: management panel (join approval switch)");
        }
    }

    /// <summary>Guild dungeon (Sociaty.showFight / fight).</summary>
    public class SocietySencePanel : MonoBehaviour
    {
        public void InitSence(SocietyVO info)
        {
            throw new NotImplementedException("guild: dungeon");
        }

        public void InitWithJson(SocietyVO info, JsonData data)
        {
            throw new NotImplementedException("guild: dungeon");
        }
    }

    /// <summary>Guild territory (GulidFight.*).</summary>
    public class SocietyManorPanel : MonoBehaviour
    {
        public void Init()
        {
            throw new NotImplementedException("guild: territory (manor fight)");
        }
    }
}
