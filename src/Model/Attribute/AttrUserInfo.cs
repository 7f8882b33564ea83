/*
 * Player attribute data as returned by the server: user data, the ten equipment slots and godhood
 * info, with a total of reforge levels across all worn gear.
 */
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.User;

namespace Galletor.Hunter.Model.Attribute
{
    public class AttrUserInfoVO
    {
        public UserVO user;
        public Equips equip;
        public GodHeadVO godHoodInfo;
    }

    public class Equips
    {

        public PackageInfoVO helmet;             //头盔
        public PackageInfoVO clothe;             //衣服
        public PackageInfoVO pant;               //裤子
        public PackageInfoVO shoe;               //鞋子
        public PackageInfoVO belt;               //腰带
        public PackageInfoVO necklace;           //项链
        public PackageInfoVO ring1;              //戒指1
        public PackageInfoVO ring2;              //戒指2
        public PackageInfoVO jade;               //玉佩
        public PackageInfoVO weapon;             //武器


        /// <summary>
        /// Adds up reforge over the ten slots and skips empty ones, giving 0 when nothing is
        /// equipped. Example: weapon 3 and ring1 2, with the rest empty, give 5.
        /// </summary>
        public int reforgeNum
        {
            get
            {
                int num = 0;
                if (helmet != null)
                {
                    num += helmet.reforge;
                }
                if (clothe != null)
                {
                    num += clothe.reforge;
                }
                if (pant != null)
                {
                    num += pant.reforge;
                }
                if (shoe != null)
                {
                    num += shoe.reforge;
                }
                if (belt != null)
                {
                    num += belt.reforge;
                }
                if (necklace != null)
                {
                    num += necklace.reforge;
                }
                if (ring1 != null)
                {
                    num += ring1.reforge;
                }
                if (ring2 != null)
                {
                    num += ring2.reforge;
                }
                if (jade != null)
                {
                    num += jade.reforge;
                }
                if (weapon != null)
                {
                    num += weapon.reforge;
                }
                return num;
            }
        }
    }

}
