/*
 * Checks weapon skills and monster skills in live rounds. RoundWithSkill gives the weapon a skill
 * by cheat code, starts a round and turns off collisions between the boomerang and monster layers.
 * Because of that, any gold earned afterwards can only come from the skill's own damage route.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    /// <summary>A round whose weapon carries the skill, started, with the boomerang's own hits turned off.</summary>
    static GameRun RoundWithSkill(int skillId)
    {
        var run = GameRun.Lobby(Play.TutorialDone());
        run.Type("add skill " + skillId);
        run.StartRound();
        run.Do("wait 2");
        Physics2D.IgnoreLayerCollision(Scenes.LayerBMR, Scenes.LayerMonster, true);
        return run;
    }

    [Fact]
    public void AWeaponSkillFiresDuringAThrowAndKillsMonsters()
    {
        using (var run = RoundWithSkill(18))
        {
            // Skill 18 must load the holy cross prefab as the weapon's first skill.
            Assert.Equal("skill_holycross", BMR.Instance.Status_Skill.Skills[0].Prefab);
            run.ThrowAt(ObjTr.MapCenterPoint + new Vector3(0, 10, 0));
            run.Do("wait 4");
            Assert.True(UI_Manager.Instance.Pnl_InGameInfo._gold > 0);
        }
    }

    [Theory]
    [InlineData(24)] // Nova: a trigger hit box on the skill's layer
    [InlineData(15)] // Fireball: OverlapCircleAll and SendMessage
    [InlineData(8)]  // Dot: damage over time on one monster
    [InlineData(4)]  // Cascade: child hit boxes given the skill's layer
    public void EachDamageRouteOfASkillReachesTheMonsters(int skillId)
    {
        using (var run = RoundWithSkill(skillId))
        {
            run.ThrowAt(ObjTr.MapCenterPoint);
            // Casts the first skill 0.5 s into the throw. Gold earned within the next 5 s shows
            // that this route dealt damage.
            run.Do("wait 0.5", "press Dev_Editor.BTN_Cast_BMR_Skill 0", "wait 5");
            Assert.True(UI_Manager.Instance.Pnl_InGameInfo._gold > 0);
        }
    }

    [Fact]
    public void RepairRestoresTheWeaponsDurabilityAndHurtsNothing()
    {
        using (var run = RoundWithSkill(31))
        {
            run.ThrowAt(ObjTr.MapCenterPoint);
            run.Do("wait 0.5");
            // Durability is set to 1 before casting. Repair must raise it into the range 1.5 to
            // 2.1 without earning any gold.
            BMR.Instance.bmr_Duration = 1f;
            long gold = UI_Manager.Instance.Pnl_InGameInfo._gold;
            run.Do("press Dev_Editor.BTN_Cast_BMR_Skill 0", "wait 0.1");
            Assert.InRange(BMR.Instance.bmr_Duration, 1.5f, 2.1f);
            Assert.Equal(gold, UI_Manager.Instance.Pnl_InGameInfo._gold);
        }
    }

    [Fact]
    public void MonstersCastTheirOwnSkills()
    {
        using (var run = GameRun.Lobby(Play.TutorialDone()))
        {
            run.StartRound();
            var effects = new[] { "eff_m_skill_heal", "eff_m_skill_defup" };
            bool cast = false;
            // Samples every 0.1 s for up to 30 s, stopping as soon as a heal or defense-up effect
            // is active.
            for (int i = 0; i < 300 && !cast; i++)
            {
                run.Do("wait 0.1");
                cast = UnityEngine.Engine.Objects.Any(g => g.activeInHierarchy && effects.Contains(g.name));
            }
            Assert.True(cast);
        }
    }
}
