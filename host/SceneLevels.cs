// The level prefabs (one a skin) with their pieces, and the tap prefabs: what the game's assets
// held. Each piece has a Renderer of one unit at scale one; the coal and the giant coal carry the
// death clip whose events drive CoalDeadAnimation.
using System;
using UnityEngine;

namespace Host
{
    static partial class Scene
    {
        /// <summary>
        /// One row per level. The row's index becomes the level's number in every object name
        /// (Corn0, Coal1, Back2), and the price and purchase ID go to the LvlScript.
        /// </summary>
        static readonly (string name, int price, string purchase)[] Skins =
        {
            ("Classic", 0, "skin_classic"),
            ("Caramel", 200, "skin_caramel"),
            ("Cheese", 500, "skin_cheese"),
        };

        static GameObject[] Levels(GameController game)
        {
            var levels = new GameObject[Skins.Length];
            // Level i takes its skin from Skins[i], so the level list follows the table's order.
            for (int i = 0; i < levels.Length; i++) levels[i] = Level(i, game);
            return levels;
        }

        /// <summary>
        /// Every piece carries a SpriteRenderer, a PrefabRef and its physics component. The type
        /// number tells the bomb kinds apart: 0 for the bomb, 1 for the shock, 2 for the giant
        /// coal. Those three also get the tag "Bomb".
        /// </summary>
        static GameObject Piece<T>(string name, int type = 0, string tag = "Untagged") where T : ObjPhysics
        {
            var piece = Object(name, typeof(SpriteRenderer), typeof(PrefabRef), typeof(T));
            piece.tag = tag;
            piece.GetComponent<T>().type = type;
            return piece;
        }

        // The clip a tapped coal plays once its Animator is enabled.
        static void DeathClip(GameObject piece)
        {
            var animator = piece.AddComponent<Animator>();
            // Disabled at first, so the clip does not start until the game enables the Animator.
            animator.enabled = false;
            // Events fire at 0.2, 0.4, 1.2 and 1.6 seconds, and the last one at 2.5, the clip's
            // full length.
            animator.clips.Add(Clip("", 2.5f, (0.2f, "SetIsShootDeadParts"), (0.4f, "SetIsStartAnimRay"), (1.2f, "SetIsFadeBegin"), (1.6f, "SetIsStartCooling"), (2.5f, "SetIsRestartAnimLvl")));
        }

        static GameObject Level(int index, GameController game)
        {
            var (skin, price, purchase) = Skins[index];
            // One object holds all of the level's components, so each component below is fetched
            // from it.
            var level = Object("Level" + index, typeof(LvlScript), typeof(PhysicController), typeof(DifficultyManager), typeof(MyParticleSystem), typeof(CornDeadAnimation), typeof(CoalDeadAnimation), typeof(TaskCheckers));
            var lvl = level.GetComponent<LvlScript>();
            lvl.gameController = game;
            lvl.physicController = level.GetComponent<PhysicController>();
            lvl.difficultyManager = level.GetComponent<DifficultyManager>();
            lvl.priceToUnlock = price;
            lvl.purchaseID = purchase;
            // The menu shows the same skin name the level uses; corn and coal names add " corn"
            // and " coal" to it.
            lvl.skinName = lvl.skinInMenuName = skin;
            lvl.skinInMenuNameSize = 40;
            lvl.skinCornName = skin + " corn";
            lvl.skinCoalName = skin + " coal";
            lvl.backPrefab = Object("Back" + index, typeof(SpriteRenderer));
            lvl.backLosePrefab = Object("BackLose" + index, typeof(SpriteRenderer));

            var corn = Piece<MyPhysic>("Corn" + index);
            // The corn also gets the death clip, not only the coals.
            DeathClip(corn);
            lvl.cornPrefabs = new[] { corn };
            var coal = Piece<CoalMyPhysic>("Coal" + index);
            DeathClip(coal);
            lvl.coalsPrefabs = new[] { coal };
            var star = Piece<StarMyPhysic>("Star" + index);
            star.GetComponent<StarMyPhysic>().glow = Child("glow", star.transform, typeof(SpriteRenderer));
            lvl.starsPrefabs = new[] { star };

            var bomb = Piece<BombMyPhysic>("Bomb" + index, 0, "Bomb");
            // One blow prefab is shared by the bomb and the shock, and each of them also has its
            // own "blow" child.
            var blowPrefab = Object("Blow" + index, typeof(SpriteRenderer));
            bomb.GetComponent<BombMyPhysic>().blowPrefab = blowPrefab;
            bomb.GetComponent<BombMyPhysic>().blow = Child("blow", bomb.transform, typeof(SpriteRenderer));
            bomb.GetComponent<BombMyPhysic>().glow = Child("glow", bomb.transform, typeof(SpriteRenderer));
            var shock = Piece<ShockMyPhysic>("Shock" + index, 1, "Bomb");
            var shockPhysic = shock.GetComponent<ShockMyPhysic>();
            shockPhysic.blowPrefab = blowPrefab;
            shockPhysic.blow = Child("blow", shock.transform, typeof(SpriteRenderer));
            shockPhysic.glow = Child("glow", shock.transform, typeof(SpriteRenderer));
            shockPhysic.leftLight = Child("leftLight", shock.transform, typeof(MeshFilter), typeof(SpriteRenderer), typeof(Lighting)).GetComponent<Lighting>();
            shockPhysic.rightLight = Child("rightLight", shock.transform, typeof(MeshFilter), typeof(SpriteRenderer), typeof(Lighting)).GetComponent<Lighting>();
            var boss = Piece<CoalGigantMyPhysic>("GiantCoal" + index, 2, "Bomb");
            boss.GetComponent<CoalGigantMyPhysic>().glow = Child("glow", boss.transform, typeof(SpriteRenderer));
            DeathClip(boss);
            lvl.bombsPrefabs = new[] { bomb, shock, boss };

            var endCoal = Object("EndCoal" + index, typeof(SpriteRenderer), typeof(PrefabRef), typeof(EndCoalScript));
            // Three rays named ray0 to ray2, children of the end coal, become its downRays.
            var rays = new Ray[3];
            for (int i = 0; i < rays.Length; i++) rays[i] = Child("ray" + i, endCoal.transform, typeof(SpriteRenderer), typeof(Ray)).GetComponent<Ray>();
            endCoal.GetComponent<EndCoalScript>().downRays = rays;
            lvl.coalDeadPrefabs = new[] { endCoal };

            var particles = level.GetComponent<MyParticleSystem>();
            particles.particlePrefab = Object("Particle", typeof(SpriteRenderer), typeof(Particle));
            particles.shareMaterialPrefab = new Material((Material)null) { name = "particle" };

            var cornDead = level.GetComponent<CornDeadAnimation>();
            cornDead.rayFollowerPrefab = Object("RayFollower", typeof(RayFollower));
            cornDead.rayFollowerPrefab.GetComponent<RayFollower>().rayPrefab = Object("RayPart", typeof(SpriteRenderer), typeof(RayPart));

            var coalDead = level.GetComponent<CoalDeadAnimation>();
            coalDead.rayPrefab = Object("DeadRay", typeof(SpriteRenderer));
            // Both part sets are four children of the level object itself, not separate prefabs:
            // coalPart0 to coalPart3 and cornPart0 to cornPart3.
            coalDead.coalDeadParts = Parts("coalPart", level.transform);
            coalDead.cornDeadParts = Parts("cornPart", level.transform);
            // Eight rays, deadRay0 to deadRay7, also children of the level.
            coalDead.coalDeadRays = new RayPart[8];
            for (int i = 0; i < coalDead.coalDeadRays.Length; i++)
                coalDead.coalDeadRays[i] = Child("deadRay" + i, level.transform, typeof(SpriteRenderer), typeof(RayPart)).GetComponent<RayPart>();
            coalDead.whiteFade = Child("whiteFade", level.transform, typeof(SpriteRenderer), typeof(WhiteScreenFadeInOut));
            coalDead.whiteScreen = Child("whiteScreen", level.transform, typeof(SpriteRenderer));
            // Linear(1, 1) is flat at 1 over the whole second.
            coalDead.coolScaling = Linear(1, 1);

            // Filled only after every named field and child exists. The shared blow prefab appears
            // once in the list.
            foreach (var prefab in new[] { level, coal, star, bomb, shock, boss, endCoal, blowPrefab, particles.particlePrefab, cornDead.rayFollowerPrefab, corn })
                Blanks.Fill(prefab);
            return level;
        }

        static CoalDeadParts[] Parts(string name, Transform parent)
        {
            var parts = new CoalDeadParts[4];
            // Each part is named with its index appended, for example coalPart0 to coalPart3.
            for (int i = 0; i < parts.Length; i++) parts[i] = Child(name + i, parent, typeof(SpriteRenderer), typeof(CoalDeadParts)).GetComponent<CoalDeadParts>();
            return parts;
        }

        static GameObject TapPrefab(string name)
        {
            // Both tap prefabs use the TapCircle component; only their names differ. TapCircle is
            // index 0 and TapSlide index 1 in tapPrefabs.
            var tap = Object(name, typeof(SpriteRenderer), typeof(TapCircle));
            Blanks.Fill(tap);
            return tap;
        }
    }
}
