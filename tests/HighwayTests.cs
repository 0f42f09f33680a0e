/*
 * Exercises the highway streaming systems using shared builders. Road makes a chunked road moving
 * at 10 units a second toward a despawn point 30 along z. SpawnScene lays a ground, a 10x10 area
 * with 2-unit spacing and a controller that moves prop groups at 10 toward a marker at x 30. Line,
 * Provider, Biome and Item build a detail line fed by weighted biomes. Templates are inactive
 * cubes, so only their spawned copies take part. The tests check chunk joining and reuse, filling
 * the grid by weight, pooling, biome switching, activation by bounds, and the editor tools.
 */
using System.Collections.Generic;
using System.Linq;
using Norvonor.LPEngine.Highway;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class HighwayTests : World
    {
        /// <summary>
        /// This layer is shared by the ground cube and the spawn area's ground layer, which is how
        /// the area finds the ground.
        /// </summary>
        private const int GROUND_LAYER = 8;

        [Fact]
        public void TheHighwaySceneStreamsRoadPropsAndDetails()
        {
            Boot();
            HighwayRoadSystem road = null;
            SpawnController spawner = null;
            HighwayDetailLine line = null;
            HighwayDetailBiomeItemProvider provider = null;
            // The scene builder runs when "Highway" loads, so road, spawner, provider and line are
            // set only after LoadScenes.
            UnityHost.RegisterScene("Highway", () =>
            {
                road = Road(Chunk("Asphalt", 10f));
                spawner = SpawnScene(Group((Template("Rock"), 1)));
                provider = Provider(Biome("Pines", 1, 10f, Item(Template("Pine"), 2f)));
                line = Line(provider, 20f);
            });
            var loaded = false;
            GameManager.SCENE.LoadScenes("Highway", new string[0], () => loaded = true);
            Run(2.5f);
            Assert.True(loaded);
            // Active chunks sit one 10-unit length apart in travel position.
            var chunks = road.GetComponentsInChildren<HighwayChunk>().Select(c => c.TravelPosition).OrderBy(t => t).ToArray();
            Assert.InRange(chunks.Length, 3, 4);
            Assert.All(chunks.Skip(1).Zip(chunks), p => Assert.Equal(10f, p.First - p.Second, 3));
            var rocks = spawner.GetComponentsInChildren<MoveGroup>().SelectMany(g => g.GetComponentsInChildren<Transform>()).Where(t => t.name == "Rock").ToArray();
            // The 75 rocks are three groups of 25, one rock per 2-unit cell. Their x runs from the
            // area's -5 to just past the despawn marker at 30.
            Assert.Equal(75, rocks.Length);
            Assert.All(rocks, r => Assert.InRange(r.position.x, -5f, 35f));
            var pines = line.transform.Find("SpawnLineParent").Cast<Transform>().Select(t => t.position.z).OrderBy(z => z).ToArray();
            // Pines are 2 units long, so about ten fit along the 20-unit line, spaced 1.8 to 2.2
            // apart.
            Assert.InRange(pines.Length, 9, 11);
            Assert.All(pines.Skip(1).Zip(pines), p => Assert.InRange(p.First - p.Second, 1.8f, 2.2f));

            Run(4f);
            // This counts pine copies under both the line and the provider, including inactive
            // ones. The count stays at 10 to 12 after 4 more seconds, so copies are reused rather
            // than piled up.
            Assert.InRange(new[] { line.transform, provider.transform }.Sum(p => p.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Pine")), 10, 12);
            // Turning the line off and on refills it to the same 9 to 11 items.
            line.gameObject.SetActive(false);
            line.gameObject.SetActive(true);
            Run(3f);
            Assert.InRange(line.transform.Find("SpawnLineParent").childCount, 9, 11);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ChunksOfTwoLengthsJoinEndToEndAndAreReused()
        {
            Boot();
            // The chunks have two lengths, 10 and 15, to test joining when lengths differ.
            var road = Road(Chunk("Straight", 10f), Chunk("Long", 15f));
            for (var i = 0; i < 8; i++)
            {
                Run(0.5f);
                var active = road.GetComponentsInChildren<HighwayChunk>().OrderBy(c => c.TravelPosition).ToArray();
                for (var c = 1; c < active.Length; c++)
                {
                    // Each chunk's travel position minus its own length equals the previous
                    // chunk's, and its attach point sits on the previous chunk's origin.
                    Assert.Equal(active[c].TravelPosition - active[c].ChunkLength, active[c - 1].TravelPosition, 3);
                    Assert.True(Vector3.Distance(active[c].Attach.position, active[c - 1].transform.position) < 1e-3f);
                }
                // The first chunk lies within one long chunk of the spawn point. The last ends
                // near the despawn point at 30, with 0.2 allowed for one frame of travel.
                Assert.InRange(active[0].TravelPosition, 0f, 15f);
                Assert.InRange(active.Last().TravelPosition, 15f, 30.2f);
            }
            Run(20f);
            var all = road.GetComponentsInChildren<HighwayChunk>(true);
            // After 20 s, the count including pooled chunks stays at 3 to 10. Pooled chunks are
            // inactive and their travel position is reset to 0.
            Assert.InRange(all.Length, 3, 10);
            Assert.All(all.Where(c => !c.gameObject.activeSelf), c => Assert.Equal(0f, c.TravelPosition));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void PropGroupsFillTheGroundGridByWeightMoveAndReturnToTheirPools()
        {
            Boot();
            // Tree has weight 0 and is never picked, so every item in the group is a rock.
            var controller = SpawnScene(Group((Template("Tree"), 0), (Template("Rock"), 1)));
            var pool = controller.transform.Find("POOL_PARENT");
            var first = pool.GetComponentsInChildren<MoveGroup>().Single();
            var rocks = first.transform.Cast<Transform>().ToArray();
            Assert.All(rocks, r => Assert.Equal("Rock", r.name));
            Assert.Equal(25, rocks.Length);
            Assert.All(rocks, r => Assert.Equal(0f, r.position.y, 3));
            // Each rock's cell ((x+5)/2, (z+5)/2) over the area from -5 to 5 is distinct, giving
            // 25 cells with one rock each. For example, x 0.4 gives (int)(5.4/2) = 2.
            Assert.Equal(25, rocks.Select(r => ((int)((r.position.x + 5f) / 2f), (int)((r.position.z + 5f) / 2f))).Distinct().Count());
            Assert.Single(Object.FindObjectsOfType<SpawnController>());

            var start = rocks[0].position;
            Run(1.05f);
            // At 10 units a second, 1.05 s moves a rock about 10.5 units. By then a second group
            // has spawned.
            Assert.InRange(rocks[0].position.x - start.x, 10f, 10.7f);
            Assert.Equal(2, pool.GetComponentsInChildren<MoveGroup>().Length);

            // By 3.25 s the first group is inactive, and its rocks are back under the pool parent,
            // inactive.
            Run(2.2f);
            Assert.False(first.gameObject.activeSelf);
            Assert.All(rocks, r => Assert.Same(pool, r.parent));
            Assert.All(rocks, r => Assert.False(r.gameObject.activeSelf));

            Run(3f);
            // The pooled rock count is the same 3 s apart, so new groups reuse pooled rocks
            // instead of instantiating more.
            var instances = pool.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Rock");
            Run(3f);
            Assert.Equal(instances, pool.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Rock"));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void BiomesSwitchByWeightAfterTheirDuration()
        {
            Boot();
            // Biome C has weight 0 and never appears. Each biome lasts 0.5 s.
            var provider = Provider(Biome("A", 1, 0.5f, Item(Template("Oak"), 1f)), Biome("B", 1, 0.5f, Item(Template("Fir"), 1f)),
                Biome("C", 0, 0.5f, Item(Template("Palm"), 1f)));
            var picks = new List<string>();
            for (var i = 0; i < 200; i++)
            {
                picks.Add(provider.GetSpawn(DepthGroupKey.Forground).Item.Instance.name);
                Frames(6);
            }
            Assert.DoesNotContain("Palm", picks);
            Assert.Contains("Oak", picks);
            Assert.Contains("Fir", picks);
            var runs = new List<int> { 1 };
            for (var i = 1; i < picks.Count; i++)
            {
                if (picks[i] == picks[i - 1]) runs[runs.Count - 1]++;
                else runs.Add(1);
            }
            // Every run of equal picks except the last is at least 5 long. This shows a biome is
            // held for its duration rather than drawn again on each request.
            Assert.All(runs.Take(runs.Count - 1), r => Assert.True(r >= 5));
            // No biome has a background depth group, so asking for one returns null.
            Assert.Null(provider.GetSpawn(DepthGroupKey.Background));
        }

        [Fact]
        public void InBoundsObjectsAreActiveOnlyInsideTheBounds()
        {
            Boot();
            // The box is 10 units on a side at the origin. Objects inside it are active and
            // objects outside are inactive from the start.
            Spawn("Bounds", go => Add<InBoundsUpdater>(go, ("_bounds", Add<BoxCollider>(go, ("m_Size", Vector3.one * 10f)))));
            var inside = Spawn("Inside", go => go.AddComponent<InBoundsObject>());
            var outside = Spawn("Outside", go => { go.transform.position = Vector3.right * 20f; go.AddComponent<InBoundsObject>(); });
            Assert.True(inside.activeSelf);
            Assert.False(outside.activeSelf);

            inside.transform.position = Vector3.right * 20f;
            outside.transform.position = Vector3.zero;
            // After moving, one step is enough to swap which object is active.
            UnityHost.Step();
            Assert.False(inside.activeSelf);
            Assert.True(outside.activeSelf);
            Object.Destroy(inside);
            Frames(2);
            // The destroyed object is dropped from the updater's list, leaving only the other one.
            Assert.Single((List<InBoundsObject>)Get(Object.FindObjectOfType<InBoundsUpdater>(), "_inBoundsObjects"));
        }

        [Fact]
        public void EditorToolsFillTheAreaAndLayTheLineWithoutDoubling()
        {
            Boot();
            Ground();
            var rock = Template("Rock");
            var area = Area();
            var parent = new GameObject("Temp").transform;
            var tester = Spawn("Tester", go => Add<SpawnTester>(go, ("_group", Group((rock, 1))), ("_area", area), ("_tempParent", parent)))
                .GetComponent<SpawnTester>();
            // RefreshArea is called twice and still leaves 25 children, so a refresh replaces the
            // spawns rather than adding to them. Each spawn sits on the ground's top face at y 0.
            tester.RefreshArea();
            tester.RefreshArea();
            UnityHost.Step();
            Assert.Equal(25, parent.childCount);
            Assert.All(parent.Cast<Transform>(), t => Assert.Equal(0f, t.position.y, 3));
            tester.ClearArea();
            Assert.Equal(0, parent.childCount);

            var pines = Biome("Pines", 1, 1f, Item(Template("Pine"), 2f));
            var line = Line(null, 10f);
            var debugger = Spawn("Debugger", go => Add<HighwayDetailLineDebugger>(go, ("_line", line), ("_biome", pines)))
                .GetComponent<HighwayDetailLineDebugger>();
            // Two DebugLine calls lay one set of five 2-unit pines along the 10-unit line, centred
            // at 9, 7, 5, 3 and 1, from the end back to the start.
            debugger.DebugLine();
            debugger.DebugLine();
            Assert.Equal(new[] { 9f, 7f, 5f, 3f, 1f }, debugger.transform.Cast<Transform>().Select(t => (float)System.Math.Round(t.position.z, 3)));
        }

        private static HighwayRoadSystem Road(params HighwayChunk[] chunks)
        {
            return Spawn("Road", go =>
            {
                var spawn = new GameObject("Spawn").transform;
                var despawn = new GameObject("Despawn").transform;
                // The despawn point is 30 along z, which bounds how far chunks travel before they
                // are recycled.
                despawn.position = new Vector3(0f, 0f, 30f);
                Add<HighwayRoadSystem>(go, ("_chunks", chunks), ("_spawnPoint", spawn), ("_despawnPoint", despawn), ("_travelSpeed", 10f));
            }).GetComponent<HighwayRoadSystem>();
        }

        private static HighwayChunk Chunk(string name, float length)
        {
            var chunk = Template(name);
            var attach = new GameObject("Attach").transform;
            attach.SetParent(chunk.transform, false);
            // The attach point sits one chunk length behind the origin along z, and the next chunk
            // is joined there.
            attach.localPosition = new Vector3(0f, 0f, -length);
            return Add<HighwayChunk>(chunk, ("_attachPoint", attach));
        }

        private static GameObject Template(string name)
        {
            var template = GameObject.CreatePrimitive(PrimitiveType.Cube);
            template.name = name;
            // The template is inactive so that it never takes part itself; only its copies do.
            template.SetActive(false);
            return template;
        }

        private static void Ground()
        {
            var ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
            ground.layer = GROUND_LAYER;
            // The 80x80 slab is centred at y -0.5 with a height of 1, which puts its top face at y
            // 0.
            ground.transform.localScale = new Vector3(80f, 1f, 80f);
            ground.transform.position = Vector3.down * 0.5f;
        }

        private static SpawnArea Area()
        {
            // With a 10x10 area and 2-unit spacing, the area holds a 5x5 grid of 25 spots.
            return Spawn("Area", go => Add<SpawnArea>(go, ("_spawnBounds", Add<BoxCollider>(go, ("m_Size", new Vector3(10f, 1f, 10f)))),
                ("_minimumSpacing", 2f), ("_groundLayer", GROUND_LAYER))).GetComponent<SpawnArea>();
        }

        private static SpawnGroup Group(params (GameObject item, int weight)[] items)
        {
            var spawnItems = items.Select(i =>
            {
                var item = new SpawnGroup.SpawnGroupItem();
                UnityHost.SetField(item, "_spwanObject", i.item);
                UnityHost.SetField(item, "_weight", i.weight);
                return item;
            }).ToArray();
            // A group is built from weighted items, with a duration range of 100 and a density
            // range of 1.
            return Spawn("Group", go => Add<SpawnGroup>(go, ("_durationRange", Vector2.one * 100f), ("_densityRange", Vector2.one),
                ("_spawnableItems", spawnItems))).GetComponent<SpawnGroup>();
        }

        private static SpawnController SpawnScene(params SpawnGroup[] groups)
        {
            Ground();
            var area = Area();
            return Spawn("Spawner", go =>
            {
                var despawn = new GameObject("Despawn");
                // The despawn marker is at x 30, and groups move toward it at _moveSpeed 10.
                despawn.transform.position = new Vector3(30f, 0f, 0f);
                Add<SpawnController>(go, ("_allGroups", groups), ("_allAreas", new[] { area }), ("_moveSpeed", 10f), ("_despawnMarker", despawn));
            }).GetComponent<SpawnController>();
        }

        private static HighwayDetailLine Line(HighwayDetailBiomeItemProvider provider, float length)
        {
            return Spawn("Line", go =>
            {
                var start = new GameObject("Start").transform;
                var end = new GameObject("End").transform;
                // The line runs from the origin to the given length along z, and items move along
                // it at 10.
                end.position = new Vector3(0f, 0f, length);
                Add<HighwayDetailLine>(go, ("BiomeItemProvider", provider), ("_localScaleRange", Vector2.one), ("_movementSpeed", 10f),
                    ("_startPoint", start), ("_endPoint", end));
            }).GetComponent<HighwayDetailLine>();
        }

        private static HighwayDetailBiomeItemProvider Provider(params HighwayDetailBiome[] biomes)
            => Spawn("Provider", go => Add<HighwayDetailBiomeItemProvider>(go, ("_biomes", biomes))).GetComponent<HighwayDetailBiomeItemProvider>();

        private static HighwayDetailBiome Biome(string name, int weight, float duration, HighwayDetailBiomeGroupItem item)
        {
            // Each biome holds one foreground depth group with one item, and its duration range is
            // fixed at the given value.
            return Spawn(name, go => Add<HighwayDetailBiome>(go, ("_weight", weight), ("_durationRange", Vector2.one * duration),
                ("_depthGroups", new[] { Add<HighwayDetailBiomeGroup>(go, ("_key", DepthGroupKey.Forground), ("_biomeItems", new[] { item })) })))
                .GetComponent<HighwayDetailBiome>();
        }

        // A detail item of the given length: GetSize reads its bounds renderer at a hundredth of the scale.
        private static HighwayDetailBiomeGroupItem Item(GameObject detail, float size)
        {
            var bounds = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // A size of 2 gives a cube scaled to 0.02.
            bounds.transform.localScale = Vector3.one * size / 100f;
            return Spawn(detail.name + "Item", go => Add<HighwayDetailBiomeGroupItem>(go, ("_detailObject", detail),
                ("_boundsRenderer", bounds.GetComponent<Renderer>()), ("_rotationRange", Vector2.zero))).GetComponent<HighwayDetailBiomeGroupItem>();
        }
    }
}
