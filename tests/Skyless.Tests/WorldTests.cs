/*
 * World generation is checked on the Reach region alone, with no running game. A repository is
 * built from a configuration that holds only that region, and a generator is built from that
 * repository and a seeded random source. The tests check which scenes land in the region's
 * segments, that a fixed seed repeats the same layout, and that regenerating keeps discovered
 * segments.
 */
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    public class WorldTests
    {
        private static WorldDataRepository Repository()
        {
            // The configuration is created in code, with the Reach region data loaded from
            // Resources as its only base region.
            var configuration = ScriptableObject.CreateInstance<Configuration>();
            configuration.BaseGameRegions = new[] { Resources.Load<RegionData>("World/Regions/Reach") };
            return new WorldDataRepository(configuration);
        }

        private static WorldGenerator Generator(WorldDataRepository repository, int seed)
        {
            // Only the repository and the seeded random source are supplied; every other
            // dependency is null, and the tests call only GenerateNewWorld and GenerateRegion.
            return new WorldGenerator(repository, null, new RandomUtility(new System.Random(seed)), null, null, null, null, null, null, null);
        }

        private static string[] SceneNames(GeneratedWorld world)
        {
            // "-" marks a segment with no scene, so the assertions can spot empty ones.
            return world.GetCurrentRegion().SegmentList().Select(x => x.SkylessScene == null ? "-" : x.SkylessScene.Name).ToArray();
        }

        [Fact]
        public void NewWorldFromASeedFillsEverySegmentWithADistinctSceneAndItsLandmarks()
        {
            var repository = Repository();
            var world = Generator(repository, 7).GenerateNewWorld();
            // A second generator on the same seed fills the region; the repeat below does the
            // same, so both worlds draw identical random sequences.
            Generator(repository, 7).GenerateRegion(world.GetCurrentRegion());

            var region = world.GetCurrentRegion();
            Assert.Equal("reach", region.Id);
            // The rings hold 1, 3 and 5 segments: the centre, inner and outer rings, nine scenes
            // in all, each required to be distinct.
            Assert.Equal(new[] { 1, 3, 5 }, region.Segments.Select(x => x.Count).ToArray());
            Assert.True(world.GetCurrentSegment().Discovered);
            Assert.Equal("Reach Centre", world.GetCurrentSegment().SkylessScene.Name);

            var names = SceneNames(world);
            Assert.DoesNotContain("-", names);
            Assert.Equal(names.Length, names.Distinct().Count());
            Assert.All(region.Segments[1], x => Assert.StartsWith("Reach Inner", x.SkylessScene.Name));
            Assert.All(region.Segments[2], x => Assert.StartsWith("Reach Outer", x.SkylessScene.Name));
            // The centre scene's data must include a landmark that is a major port.
            Assert.Contains(repository.GetScene(world.GetCurrentSegment().SkylessScene).Landmarks, x => x.Type == LandmarkType.Port && x.MajorPort);

            var again = Generator(repository, 7).GenerateNewWorld();
            Generator(repository, 7).GenerateRegion(again.GetCurrentRegion());
            Assert.Equal(names, SceneNames(again));
        }

        [Fact]
        public void RegeneratingKeepsDiscoveredSegmentsAndRerollsTheRest()
        {
            var repository = Repository();
            var world = Generator(repository, 1).GenerateNewWorld();
            var region = world.GetCurrentRegion();
            Generator(repository, 1).GenerateRegion(region);
            // Segments[2][3] is the fourth outer segment; it is marked discovered before any
            // regeneration.
            var kept = region.Segments[2][3];
            kept.Discovered = true;
            var keptName = kept.SkylessScene.Name;

            // Range(2, 6) yields seeds 2 through 7. Each seed regenerates the same region, and the
            // kept segment's scene must survive every time.
            var rolls = Enumerable.Range(2, 6).Select(seed =>
            {
                Generator(repository, seed).GenerateRegion(region);
                Assert.Equal(keptName, kept.SkylessScene.Name);
                return string.Join(",", SceneNames(world));
            }).ToList();
            // At least two of the six layouts must differ, showing that the undiscovered segments
            // were rerolled.
            Assert.True(rolls.Distinct().Count() > 1);
        }
    }
}
