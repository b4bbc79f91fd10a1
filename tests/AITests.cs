/*
 * Tests the opponents' AI in a started match, both through the Animator state machine with its
 * five named states and through behavior-tree tasks run one by one, and once with the tree
 * opponents chosen through an environment variable. Match boots the game, starts a match, keeps
 * the first two EnemyController characters as enemy and rival, and stills the others. Lay and
 * Place put characters and their trails where a test needs them. Task builds a task on the
 * character's BehaviorTree and starts it, so the test only has to call OnUpdate. Most tests end by
 * requiring EngineLoop.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AITests : GameTest
{
    /// <summary>
    /// The first EnemyController of the match: the character whose AI each test watches or drives.
    /// </summary>
    EnemyController enemy;
    /// <summary>
    /// The second EnemyController, used only to lay a trail for the enemy to chase or attack.
    /// </summary>
    EnemyController rival;

    // Starts a match and stills every character but the first rival, whose Animator AI runs if asked.
    void Match(bool ai)
    {
        Boot();
        Find<Button>("StartButton").onClick.Invoke();
        Run(0.04f);
        // Read after Run(0.04f), once the start button has set up the match; enemies[1] needs at
        // least two opponents in it.
        var characters = Singleton<CombatManager>.Instance.combat.Characters;
        var enemies = characters.OfType<EnemyController>().ToList();
        enemy = enemies[0];
        rival = enemies[1];
        // With ai true every character but enemy is disabled; with ai false all of them are, so
        // only the test moves anything.
        foreach (var c in characters.Where(n => n != enemy || !ai))
        {
            c.enabled = false;
            var animator = c.GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = false;
            }
        }
    }

    Vector3 Home()
    {
        // The mean of the area's vertices, e.g. (0,0,0), (2,0,0), (2,0,2) and (0,0,2) give
        // (1,0,1).
        return enemy.AreaVertices.Aggregate(Vector3.zero, (a, b) => a + b) / enemy.AreaVertices.Count;
    }

    string State()
    {
        var info = enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        // Layer 0's current state is tested against each name in turn; any other state gives null,
        // which never equals a wanted name.
        return new[] { "EnterCombat", "InHome", "OutSide", "Attack", "GoBackHome" }.FirstOrDefault(info.IsName);
    }

    void RunUntil(string state)
    {
        // At most 250 frames; the assertion after the loop then reports the state actually
        // reached.
        for (int i = 0; i < 250 && State() != state; i++)
        {
            EngineLoop.Step();
        }
        Assert.Equal(state, State());
    }

    // Moves the character from a point along a direction, one trail point a frame once it is outside its area.
    static void Lay(Character c, Vector3 from, Vector3 direction, int frames)
    {
        c.transform.position = from;
        c.transform.rotation = Quaternion.LookRotation(direction);
        c.MoveSpeed = 60;
        c.enabled = true;
        // frames * 0.02 s of game time, e.g. 5 frames run 0.1 s; disabling the character again
        // leaves it and its trail where the run ended.
        Run(frames * 0.02f);
        c.enabled = false;
    }

    static void Place(Character c, Vector3 position)
    {
        c.transform.position = position;
        // The identity rotation faces +z, so a later forward.x shows which way a task turned the
        // character.
        c.transform.rotation = Quaternion.identity;
    }

    static T Task<T>(Character c, Action<T> set = null) where T : Task, new()
    {
        var tree = c.GetComponent<BehaviorTree>();
        // Reuses the character's BehaviorTree when it has one, otherwise adds one, so each task
        // has an Owner.
        var task = new T { Owner = tree != null ? tree : c.gameObject.AddComponent<BehaviorTree>() };
        // set runs after OnReset, so values it assigns are not reset, and before OnAwake and
        // OnStart, which then see them.
        task.OnReset();
        set?.Invoke(task);
        task.OnAwake();
        task.OnStart();
        return task;
    }

    [Fact]
    public void AnimatorGoesOutThenBackHomeAfterItsTimeThenInHome()
    {
        Match(true);
        var entered = new List<(string state, float time, bool outside)>();
        // Stops after five state changes or at 6 s of game time, whichever comes first.
        while (entered.Count < 5 && Time.time < 6)
        {
            EngineLoop.Step();
            // A row is added only when the state differs from the last one recorded, so entered
            // holds each state change with its time and whether the enemy was outside its area.
            if (entered.Count == 0 || entered[^1].state != State())
            {
                entered.Add((State(), Time.time, enemy.CurrentIsOutside));
            }
        }
        Assert.Equal(new[] { "EnterCombat", "OutSide", "GoBackHome", "InHome", "OutSide" }, entered.Select(n => n.state));
        Assert.True(entered[1].outside && !entered[3].outside && entered[4].outside);
        // The first outings last 0.5 to 2.5 s.
        Assert.InRange(entered[2].time - entered[1].time, 0.5f, 2.6f);
        Assert.Equal(1, enemy.DrawCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData("OutSide")]
    [InlineData("InHome")]
    public void AnimatorAttacksARivalsTrailAheadAndGoesHomeOnceItIsGone(string from)
    {
        Match(true);
        RunUntil(from);
        var t = enemy.transform;
        // Starts the rival 8 units ahead of the enemy and 3 to its left, heading right, so the 5
        // frames of trail cross the enemy's way ahead.
        Lay(rival, t.position + t.forward * 8 - t.right * 3, t.right, 5);
        RunUntil("Attack");
        RunUntil("GoBackHome");
        // The attack ends in GoBackHome only after the rival is dead and counted as one kill.
        Assert.True(rival.IsDeath);
        Assert.Equal(1, enemy.KillCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AnimatorOutsideDodgesItsOwnTrailAhead()
    {
        Match(true);
        RunUntil("OutSide");
        enemy.MoveSpeed = 60;
        // 0.16 s at speed 60 takes the enemy out of its area with a trail behind it; turning it
        // round then puts that trail ahead.
        Run(0.16f);
        enemy.enabled = false;
        var t = enemy.transform;
        t.rotation = Quaternion.LookRotation(-t.forward);
        // Worked out before the step, so the equality below shows that the OutSide state set
        // CurrentAngle to the same value.
        float away = enemy.FindAngleInForward(t.position, t.forward, 300, 180, 8);
        EngineLoop.Step();
        Assert.Equal("OutSide", State());
        Assert.NotEqual(0, away);
        Assert.Equal(away, enemy.CurrentAngle);
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(1)]
    public void TasksChaseARivalsTrailAndDodgeTheirOwnOnEitherSide(int side)
    {
        Match(false);
        var home = Home();
        // side mirrors the whole test: the rival's trail lies 6 units to that side and 8 ahead of
        // home; the enemy, which still has no trail, cannot collide with its own.
        Lay(rival, home + new Vector3(side * 6, 0, 8), Vector3.forward, 4);
        Place(enemy, home);
        Assert.Equal(TaskStatus.Failure, Task<CharacterWillColideSelfTril>(enemy).OnUpdate());

        // The enemy's own trail, 2 units to the side and 6 ahead, is nearer than the rival's.
        Lay(enemy, home + new Vector3(side * 2, 0, 6), Vector3.forward, 3);
        Place(enemy, home);
        // The tree's shared variable takes the position.
        var selfPosition = new SharedVector3();
        var selfTrail = Task<CharacterWillColideSelfTril>(enemy, n => n.returnedPosition = selfPosition);
        Assert.Equal(TaskStatus.Success, selfTrail.OnUpdate());
        Assert.Contains(selfPosition.Value, enemy.TrailColls.Select(n => n.center));
        // Its own trail is nearer, yet the sight check takes the rival's.
        Assert.Equal(TaskStatus.Success, Task<CharacterCanSeeTrail>(enemy).OnUpdate());
        Assert.Same(rival, enemy.CurrentTargetTrail.Owner);

        Assert.Equal(TaskStatus.Running, Task<CharacterChaseTarget>(enemy).OnUpdate());
        // Chasing turns toward the rival's trail, so the angle and the new heading both carry the
        // sign of side.
        Assert.Equal(side, Math.Sign(enemy.CurrentAngle));
        Assert.Equal(side, Math.Sign(enemy.transform.forward.x));

        enemy.transform.rotation = Quaternion.identity;
        var dodge = Task<CharacterDodgeSelfTril>(enemy, n => n.SelfTirlPosition = selfPosition);
        // Starting the dodge already sets an angle away from its own trail, to the side opposite
        // side.
        Assert.Equal(-side, Math.Sign(enemy.CurrentAngle));
        Assert.Equal(TaskStatus.Running, dodge.OnUpdate());
        Assert.Equal(-side, Math.Sign(enemy.transform.forward.x));

        // Home lies on that side: the way home turns 10 degrees toward it.
        Place(enemy, home - new Vector3(side * 10, 0, 0));
        Assert.Equal(TaskStatus.Success, Task<CharacterFindGoHomeWay>(enemy).OnUpdate());
        Assert.Equal(side * 10, enemy.CurrentAngle);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TasksGoHomeWanderAndTurnUntilTheirTime()
    {
        Match(false);
        var home = Home();
        Assert.Equal(TaskStatus.Success, Task<CharacterIsInHome>(enemy).OnUpdate());
        // 10 units along +x puts the enemy outside its area.
        Place(enemy, home + new Vector3(10, 0, 0));
        Assert.Equal(TaskStatus.Failure, Task<CharacterIsInHome>(enemy).OnUpdate());

        // Both tasks write the tree's shared variable.
        var backPosition = new SharedVector3();
        var canBack = Task<CharacterCanBackHome>(enemy, n => n.GoBackPosition = backPosition);
        Assert.Equal(TaskStatus.Success, canBack.OnUpdate());
        // The return point found is home + (6,0,0), 6 units from home toward where the enemy
        // stands.
        Assert.True(Vector3.Distance(home + new Vector3(6, 0, 0), backPosition.Value) < 0.01f);
        // Cleared so the check below shows CharacterGoBackHome writes the point itself.
        backPosition.Value = Vector3.zero;
        var goBack = Task<CharacterGoBackHome>(enemy, n => n.SharedGoBackHomePosition = backPosition);
        Assert.Equal(TaskStatus.Running, goBack.OnUpdate());
        Assert.True(Vector3.Distance(home + new Vector3(6, 0, 0), backPosition.Value) < 0.01f);
        // Facing -x: the enemy has turned back toward home.
        Assert.True(enemy.transform.forward.x < 0);

        var random = Task<CharacterRandomAngle>(enemy);
        // 20 draws, each a Success whose CurrentAngle lies within ±45 and which mostly differ; a
        // Failure would give NaN and fail the range check.
        var angles = Enumerable.Range(0, 20).Select(n => random.OnUpdate() == TaskStatus.Success ? enemy.CurrentAngle : float.NaN).ToList();
        Assert.All(angles, n => Assert.InRange(n, -45f, 45f));
        Assert.True(angles.Distinct().Count() > 10);

        var wanderAngle = new SharedFloat();
        // Setting both change times to 0.5 s makes the heading change on a fixed schedule.
        var wander = Task<CharacterWander>(enemy, n => { n.characterCurrentAngle = wanderAngle; n.minChangeAngleTime = n.maxChangeAngleTime = 0.5f; });
        float first = enemy.CurrentAngle;
        // Starting the task already set a first angle within ±30.
        Assert.InRange(first, -30f, 30f);
        Assert.Equal(TaskStatus.Running, wander.OnUpdate());
        Assert.Equal(first, wanderAngle.Value);
        // The heading changes on its schedule, by half a drawn angle.
        for (int i = 0; i < 30; i++)
        {
            EngineLoop.Step();
            wander.OnUpdate();
        }
        Assert.NotEqual(first, enemy.CurrentAngle);
        Assert.InRange(enemy.CurrentAngle, -15f, 15f);
        Assert.Equal(enemy.CurrentAngle, wanderAngle.Value);
        var turn = Task<CharacterTurnAngle>(enemy);
        Assert.Equal(TaskStatus.Running, wander.OnUpdate());
        Assert.Equal(TaskStatus.Running, turn.OnUpdate());
        // 5.02 s more game time ends all three running tasks: wandering fails, while turning and
        // going home succeed.
        Run(5.02f);
        Assert.Equal(TaskStatus.Failure, wander.OnUpdate());
        Assert.Equal(TaskStatus.Success, turn.OnUpdate());
        Assert.Equal(TaskStatus.Success, goBack.OnUpdate());
        // Ending the turn sets CurrentAngle back to 0.
        turn.OnEnd();
        Assert.Equal(0, enemy.CurrentAngle);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TreeOpponentsLeaveHomeAndComeBackWithMoreLand()
    {
        // Scenes.Register runs after the variable is set, and again in finally after it is
        // cleared, so the tree opponents apply to this test only.
        Environment.SetEnvironmentVariable("GAME_OPPONENT_AI", "tree");
        Scenes.Register();
        try
        {
            Match(false);
            var enemies = Singleton<CombatManager>.Instance.combat.Characters.OfType<EnemyController>().ToList();
            // Tree opponents carry no Animator.
            Assert.All(enemies, n => Assert.Null(n.GetComponent<Animator>()));
            float home = enemy.Score;
            foreach (var c in enemies)
            {
                c.enabled = true;
            }
            // At most 20 runs of 0.5 s, i.e. 10 s of game time, waiting for an enemy back inside
            // its area with more than 1.5 times the first enemy's start score, e.g. above 1.5 for
            // a start of 1.
            for (int i = 0; i < 20 && !enemies.Any(n => n.Score > home * 1.5f && !n.CurrentIsOutside); i++)
            {
                Run(0.5f);
            }
            Assert.Contains(enemies, n => n.Score > home * 1.5f && !n.CurrentIsOutside);
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_OPPONENT_AI", null);
            Scenes.Register();
        }
    }
}
