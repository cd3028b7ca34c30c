/*
 * Exercises the storylet framework's core directly, without the host: quality gains and the change
 * messages they return, requirement checks, expression evaluation, difficulty rolls with their XP
 * rewards, and mirroring effects between two characters. Tests that need dice replace the static
 * Dice.Instance with a FixedDice, which returns its one roll whatever the maximum. They set it
 * back to null in a finally block, so later tests are not left with a fixed roll.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Arbiters;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Core.Result.DifficultyMessages;
using Priderel.Core.Result.QualityChangeMessages;
using Priderel.Core.Strategies;
using Priderel.Interfaces.ResultInterfaces;
using Xunit;

namespace Skyless.Tests
{
    public class StoryletFrameworkTests
    {
        class FixedDice : Dice
        {
            readonly int _roll;
            public FixedDice(int roll) { _roll = roll; }
            public override int RollDice(int diceMax) { return _roll; }
        }

        [Fact]
        public void QualityChangesGiveTheirMessages()
        {
            var c = new Character();
            var iron = new Quality { Id = 1, Name = "Iron", Pyramid = true };
            var hull = new Quality { Id = 2, Name = "Hull", Cap = 10 };

            // Iron is a pyramid quality, so gaining 3 from level 0 reaches only level 2, and the
            // next 2 show as XP with no level change.
            var pyramid = c.AcquireQuality(iron, 3);
            Assert.IsType<PyramidQualityChangeMessage>(pyramid);
            Assert.Equal(0, pyramid.LevelBefore);
            Assert.Equal(2, pyramid.LevelAfter);
            Assert.Equal(2, c.GetEffectiveQualityLevel(iron));
            var xpOnly = c.AcquireQuality(iron, 2);
            Assert.Equal(0, xpOnly.LevelChange);
            Assert.Equal(2, xpOnly.XPChange);

            // Hull's Cap of 10 cuts a gain of 15 down to 10, and the message is reported as
            // force-capped.
            var capped = c.AcquireQuality(hull, 15);
            Assert.IsType<QualityCapMessage>(capped);
            Assert.Equal(ForceCapped.True, capped.ForceCapped);
            Assert.Equal(10, c.GetEffectiveQualityLevel(hull));

            // An explicit level replaces the current one, taking Hull from 10 straight to 4.
            var set = c.AcquireQualityAtExplicitLevel(hull, 4);
            Assert.IsType<QualityExplicitlySetMessage>(set);
            Assert.Equal(4, c.GetEffectiveQualityLevel(hull));
        }

        [Fact]
        public void RequirementsPassAndFailOnTheCharactersLevels()
        {
            var c = new Character();
            var hull = new Quality { Id = 2, Name = "Hull" };
            c.AcquireQuality(hull, 4);

            var requirements = new RequiresQualities();
            // Level 4 lies within 3 to 5, so the requirement passes.
            requirements.AddQualityRequired(hull, 3, 5);
            Assert.True(requirements.OpenFor(c));

            // A second requirement on the same quality replaces the first, leaving one entry, and
            // the new minimum of 5 fails at level 4.
            requirements.AddQualityRequired(hull, 5, null);
            Assert.False(requirements.OpenFor(c));
            Assert.Single(requirements.QualitiesRequired);
        }

        [Fact]
        public void ExpressionsSubstituteQualityLevelsAndDice()
        {
            var c = new Character();
            c.AcquireQuality(new Quality { Id = 12, Name = "Veils" }, 3);
            Dice.Instance = new FixedDice(4);
            try
            {
                // Veils is at level 3 and the fixed die rolls 4, so the sum is 7; an expression
                // with a trailing operator gives null, and "2.5" evaluates to 2.
                Assert.Equal(7, c.TryGetExpressionResultForQualityPossessor("[q:12]+[d:6]"));
                Assert.Null(c.TryGetExpressionResultForQualityPossessor("[q:12]+"));
                Assert.Equal(2, QAssocExpressionParser.Evaluate("2.5"));
            }
            finally { Dice.Instance = null; }
        }

        [Fact]
        public void DifficultyRollsSucceedAtOrUnderTheTargetAndRewardTheQuality()
        {
            var c = new Character();
            var iron = new Quality { Id = 1, Name = "Iron", Pyramid = true, Nature = Priderel.Interfaces.Enums.Nature.Status };
            c.AcquireQualityAtExplicitLevel(iron, 5);
            var arbiter = new ChallengeArbiter();
            // At Iron level 5 and difficulty 5, the target number is 60.
            Assert.Equal(60, arbiter.GetTargetNumberForDifficultyAndQuality(iron, c, 5));
            try
            {
                // A roll equal to the target succeeds, and one point over it fails.
                Dice.Instance = new FixedDice(60);
                var success = arbiter.RollDifficulty(iron, c, 5);
                Assert.IsType<DifficultyRollSuccessMessage>(success);
                Assert.True(success.Success);
                Dice.Instance = new FixedDice(61);
                Assert.IsType<DifficultyRollFailureMessage>(arbiter.RollDifficulty(iron, c, 5));
            }
            finally { Dice.Instance = null; }

            var strategy = new DifficultyRewardStrategy();
            // At difficulty 35, success earns 4 XP and failure earns 2.
            Assert.Equal(4, strategy.GetXPForDifficulty(35, true));
            Assert.Equal(2, strategy.GetXPForDifficulty(35, false));
        }

        [Fact]
        public void MirroringEffectsMoveTheSecondarysLevelToThePrimary()
        {
            var sov = new Quality { Id = 5, Name = "Sovereigns" };
            var primary = new Character();
            var secondary = new Character();
            secondary.AcquireQuality(sov, 7);

            // Mirroring with Level 5 gives the primary 5 and takes 5 from the secondary, leaving
            // it 7 - 5 = 2.
            var effects = new List<BaseQEffect> { new BaseQEffect { AssociatedQuality = sov, Level = 5, Mirroring = true } };
            effects.EnactBilateralQEffects(primary, secondary);

            Assert.Equal(5, primary.GetEffectiveQualityLevel(sov));
            Assert.Equal(2, secondary.GetEffectiveQualityLevel(sov));
        }
    }
}
