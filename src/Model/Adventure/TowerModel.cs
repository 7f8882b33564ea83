/*
 * Keeps the tower mode's server state. RequestMain fetches progress and ranking for a given floor
 * or for the player's current floor, attaches that floor's static config and caches the result per
 * floor. RequestFight returns a challenge result. CurTowerId is -1 until the first RequestMain
 * response arrives, so CurTowerVO is null before then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure
{
    public class TowerVO
    {
        public int currTowerId; //当前爬到的层数
        public TowerRankVO[] list; //排行榜
        public VO.Common.TowerConfig TowerConfig; //当前层数配置
    }

    public class TowerRankVO
    {
        public int rank;
        public int damage;
        public string name;
    }

    public class TowerModel : Singleton<TowerModel>, IModel
    {
        public int CurTowerId { get; private set; }
        private Dictionary<int, TowerVO> _towerVOs;

        public TowerModel()
        {
            CurTowerId = -1;
            _towerVOs = new Dictionary<int, TowerVO>();
        }

        public TowerVO CurTowerVO
        {
            get { return GetTowerVO(CurTowerId); }
        }

        public TowerVO GetTowerVO(int towerId)
        {
            TowerVO vo = null;
            _towerVOs.TryGetValue(towerId,out vo);
            return vo;
        }

        /// <summary>
        /// A towerId of -1 asks for the current floor and leaves the field out. Example: with no
        /// towerId and a response currTowerId of 7, the entry is stored under 7 with floor 7's
        /// config; with towerId 3 it is stored under 3, while CurTowerId still becomes 7.
        /// </summary>
        public void RequestMain(Action callback,int towerId = -1)
        {
            var form = new WWWForm();
            if (towerId!=-1)
            {
                form.AddField("towerId",towerId);
            }
            HTTP.JsonAct("?act=Tower.main", form, response => 
            {
                TowerVO vo = response.data.GetType<TowerVO>();
                CurTowerId = vo.currTowerId;
                if (towerId == -1)
                {
                    towerId = CurTowerId;
                }
                vo.TowerConfig = StaticHttpData.Instance.GetTower(towerId);
                _towerVOs[towerId] = vo;
                callback();
            });
        }

        public void RequestFight(Action<TowerFightVO> callback)
        {
            HTTP.JsonAct("?act=Tower.fight", null, response =>
            {
                callback(response.Data.GetType<TowerFightVO>());
            });
        }
    }

    /// <summary>
    /// Inherits the combat log fields and also carries a separate fightResult log plus the updated
    /// ranking.
    /// </summary>
    public class TowerFightVO : CombatLog
    {
        public int damage;  //本次挑战总伤害
        public CombatLog fightResult;   //挑战后的战斗结果 可以拿这个去打战报
        public TowerRankVO[] list;
    }
}
