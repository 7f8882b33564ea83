/*
 * Response shapes returned by the dungeon mode's main and create requests: scene entries with
 * counts, team members and the scene id.
 */
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    /// <summary>
    /// 副本空间
    /// </summary>
    public class SenceCopyVO
    {
        public SenceCopyItemVO[] list;
        public SenceMemberVO[] memberList;
        public int sid;
        public int mopupDiamond;


    }

    public class SenceCopyItemVO
    {
        public int sid;
        public int count;

        private SenceCopyConfig _config;
        public SenceCopyConfig Config
        {
            get
            {
                // Looks up the static config by sid on first access and caches it; a null result
                // is not cached, so the lookup repeats on later accesses.
                return this._config ?? (this._config = StaticHttpData.Instance.GetSenceCopy(this.sid));
            }
        }

    }

    public class SenceMemberVO
    {
        public string name;
        public int power;
        public bool isCaptain;
    }

}
