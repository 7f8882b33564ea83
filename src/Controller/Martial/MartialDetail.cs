using System;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;

namespace Galletor.Hunter.Controller.Martial
{
	/// <summary>
	/// The skill tab: skill points, carried skills and the skill list.
	/// </summary>
	public class MartialDetail : MonoBehaviour
	{
		public void ShowMartial (Transform parent)
		{
			throw new NotImplementedException ("skills: show and level up skills");
		}

		public void SetSkillPoint (int points, int ct, int max, int recover)
		{
			throw new NotImplementedException ("skills: show and level up skills");
		}

		public void SetSkill ()
		{
			throw new NotImplementedException ("skills: show and level up skills");
		}

		public void SetMartialList (int bring, SkillVO skill)
		{
			throw new NotImplementedException ("skills: show and level up skills");
		}

		public void MartialStatePanel (SkillVO skill, int bring)
		{
			throw new NotImplementedException ("skills: show and level up skills");
		}

		public void LoadSkill (int id)
		{
			throw new NotImplementedException ("skills: show and level up skills");
		}
	}
}
