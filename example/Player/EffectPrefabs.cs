// The host's part of s_Prefabs' effects and obstacles: the bonus effects, the explosions (with s_DestroyTime where
// the scene's prefab only plays and goes), the spider with its webs, the roots and the mist with their pieces.
using UnityEngine;
using UnityEngine.Rendering;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Fills the effect, spider, roots and mists entries of prefabs, making each object through
        /// Effect, Explosion or Piece below.
        /// </summary>
        static void EffectPrefabs(s_Prefabs prefabs)
        {
            // fx is written back to prefabs.pEffects at the end, so the changes reach prefabs
            // whether TEffectsPrefabs is a class or a struct.
            TEffectsPrefabs fx = prefabs.pEffects;
            fx.pMultiplierImpulse = Effect<s_MultiplierImpulse>("multiplierImpulse").gameObject;
            fx.pFreezedExplosion = Effect<s_FreezeExplosion>("freezedExplosion").gameObject;
            fx.pPlankExplosion = Explosion("plankExplosion");
            fx.pArmorExplosion = Explosion("armorExplosion");
            fx.pUnwarapWeb = Explosion("unwrapWeb");
            fx.pHummerImpulse_exp = Explosion("hammerExplosion");
            fx.pCardChangerExplosion = Explosion("cardChangerExplosion");
            fx.pWallDestroy = new[] { Explosion("wallDestroy_0"), Explosion("wallDestroy_1"), Explosion("wallDestroy_2") };
            fx.pArmorSuitesExplosion = new GameObject[4];
            // There is one explosion per suit, 0 to 3, and each has an fx child that starts
            // inactive.
            for (int i = 0; i < 4; i++)
            {
                s_ArmorSuiteExplosion suit = Effect<s_ArmorSuiteExplosion>("armorSuiteExplosion_" + i);
                suit.fxObj = Ui.Child(suit.transform, "fx");
                suit.fxObj.SetActive(false);
                fx.pArmorSuitesExplosion[i] = suit.gameObject;
            }
            s_Asteroid asteroid = Effect<s_Asteroid>("asteroid");
            asteroid.fx = asteroid.gameObject.AddComponent<ParticleSystem>();
            fx.pAsteroid = asteroid.gameObject;
            s_AsteroidExplosion asteroidExplosion = Effect<s_AsteroidExplosion>("asteroidExplosion");
            asteroidExplosion.dispTr = Ui.Image(asteroidExplosion.transform, "displacement").transform;
            asteroidExplosion.dispRend = new[] { asteroidExplosion.dispTr.GetComponent<SpriteRenderer>() };
            fx.pAsteroidExplosion = asteroidExplosion.gameObject;
            s_ChainLightning lightning = Effect<s_ChainLightning>("chainLightning");
            lightning.fxTr = Ui.Image(lightning.transform, "fx").transform;
            lightning.anim = lightning.gameObject.AddComponent<Animator>();
            // The fadeout clip lasts 0.3 and carries KillEvent at 0.3, so the event falls at its
            // very end.
            lightning.anim.AddClip(Ui.Clip("chainLightning_fadeout", 0.3f, "KillEvent", 0.3f), "chainLightning_fadeout");
            fx.pChainLightning = lightning.gameObject;
            fx.pLightningExplosion = Effect<s_LightningExplosion>("lightningExplosion").gameObject;
            s_CardChanger changer = Effect<s_CardChanger>("cardChanger");
            changer.fx = changer.gameObject.AddComponent<ParticleSystem>();
            changer.dispRend = Ui.Image(changer.transform, "displacement");
            changer.dispTr = changer.dispRend.transform;
            fx.pCardChanger = changer.gameObject;
            fx.pHummerImpulse = Effect<s_HummerImpulse>("hammerImpulse").gameObject;
            // The roots explosion is a one-element array holding the splinters effect, with a
            // ParticleSystem on its splinters child.
            fx.pRootsExplosion = new GameObject[1];
            s_SplintersExplosion splinters = Effect<s_SplintersExplosion>("rootsExplosion");
            Ui.Child(splinters.transform, "splinters").AddComponent<ParticleSystem>();
            fx.pRootsExplosion[0] = splinters.gameObject;
            prefabs.pEffects = fx;

            // the spider hangs on its strand over the webs that LoadFromData lays on the wrapped cards
            s_Spider spider = Effect<s_Spider>("spider");
            // All three spider curves, and the roots and mist curves below, get the same two
            // points, (0,0) and (1,1).
            spider.dropCurve = Curve(0, 0, 1, 1);
            spider.killCurve = Curve(0, 0, 1, 1);
            spider.showWebCurve = Curve(0, 0, 1, 1);
            spider.spiderTr = Ui.Image(spider.transform, "spider").transform;
            // The spider image carries the Spider tag and a 1 by 1 collider of its own, apart from
            // the root object.
            spider.spiderTr.tag = "Spider";
            spider.spiderTr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
            spider.spiderAnim = Ui.Animation(spider.spiderTr.gameObject, Ui.Clip("spider_kill_0", 0.5f));
            spider.strandAnim = Ui.Animation(Ui.Image(spider.spiderTr, "strand", 0, 2).gameObject, Ui.Clip("spider_strand_kill_0", 0.5f));
            spider.webTr = Ui.Child(spider.transform, "webs").transform;
            // The web template is element 0 of spiderWebs and is kept apart from the spider
            // object, whose webs child starts empty.
            prefabs.pSpider = new TSpiderPrefab { spider = spider.gameObject, spiderWebs = new[] { Piece<s_SpiderWeb>("web").gameObject } };

            s_Roots roots = Effect<s_Roots>("roots");
            roots.showRootCurve = Curve(0, 0, 1, 1);
            roots.rootsTr = Ui.Child(roots.transform, "roots").transform;
            roots.boxCollider2d = roots.gameObject.AddComponent<BoxCollider2D>();
            // The collider keeps its default size here. The Levels program sets the size and
            // offset on the saved roots over a rooted card.
            roots.tag = "Roots";
            s_Roots_root root = Piece<s_Roots_root>("root");
            root.rootRend = root.GetComponent<SpriteRenderer>();
            // In the saved levels both renderers are the same object, but here baseRend is a
            // separate base image under the root.
            root.baseRend = Ui.Image(root.transform, "base");
            root.sortingGroup = root.gameObject.AddComponent<SortingGroup>();
            prefabs.pRoots = new TRootsPrefab { rootsObject = roots.gameObject, rootsTemplates = new[] { root.gameObject } };

            s_Mists mists = Effect<s_Mists>("mists");
            // mists starts with no mist. The single mist is its own prefab, passed as mistObject
            // beside mistsObject.
            mists.mists = new s_Mist[0];
            s_Mist mist = Effect<s_Mist>("mist");
            mist.showMistCurve = Curve(0, 0, 1, 1);
            mist.mistTr = Ui.Child(mist.transform, "clouds").transform;
            mist.boxCollider2d = mist.gameObject.AddComponent<BoxCollider2D>();
            mist.tag = "Mist";
            s_MistCloud cloud = Piece<s_MistCloud>("cloud");
            cloud.cloudRend = cloud.GetComponent<SpriteRenderer>();
            cloud.sortingGroup = cloud.gameObject.AddComponent<SortingGroup>();
            prefabs.pMists = new TMistsPrefab { mistsObject = mists.gameObject, mistObject = mist.gameObject, mistsTemplates = new[] { cloud.gameObject } };
        }

        /// <summary>
        /// Every effect gets a SortingGroup before its script is added.
        /// </summary>
        static T Effect<T>(string name) where T : Component
        {
            GameObject go = GameObject.Prefab(name);
            go.AddComponent<SortingGroup>();
            return go.AddComponent<T>();
        }

        /// <summary>An explosion that plays and goes after a second.</summary>
        static GameObject Explosion(string name)
        {
            // Only s_DestroyTime is added here, so these explosions get no renderer or particle
            // system from this code.
            return Effect<s_DestroyTime>(name).gameObject;
        }

        /// <summary>A web, root or cloud: a sprite with its script (template 0).</summary>
        static T Piece<T>(string name) where T : Component
        {
            // Unlike Effect, this adds no SortingGroup. The root and cloud templates add their
            // own, and the web has none.
            GameObject go = GameObject.Prefab(name);
            go.AddComponent<SpriteRenderer>();
            return go.AddComponent<T>();
        }
    }
}
