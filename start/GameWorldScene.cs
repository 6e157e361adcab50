// The host's builder for scene 1's world: the game manager, map, ships, pools with their prefabs, camera and danger zone.
using TMPro;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds every scene-1 world object in one pass. The GameManager component is added only
        /// at the end, once the map, player, ship container and danger zone it takes all exist,
        /// even though its node is created first. References into the UI part are left to
        /// LinkGameWorld.
        /// </summary>
        static void BuildGameWorld()
        {
            // The same Values asset sets the map scale here and the camera size and GameManager
            // fields further down.
            Values values = Build.Asset<Values>("Values");

            // The first root wakes first, so the GameManager instance is there for the others' Awake.
            GameObject manager = Build.Node("GameManager");
            // The map sprite is an 80 by 80 texture at one pixel per unit, so it is 80 units wide
            // before scaling and pivots at its centre.
            var map = Build.Add<SpriteRenderer>(Build.Node("Map"), "sprite", Sprite.Create(new Texture2D(80, 80), new Rect(0, 0, 80, 80), new Vector2(0.5f, 0.5f), 1f));
            // Dividing MapSize by the texture's 80 units makes the map MapSize units across; for
            // example, MapSize 160 gives a scale of 2 on each axis.
            map.transform.localScale = Vector3.one * values.MapSize / 80f;

            // Pool prefabs: the holder stays inactive; the explosion is saved inactive, as its pool turns it on to play.
            Transform prefabs = Build.Node("Prefabs", null, false).transform;
            // The AI prefab is itself active so its clones are live wherever the pool puts them,
            // while the inactive holder keeps the prefab from waking.
            AIShip ai = WorldShip<AIShip, ShipDetector>("AIShip", prefabs, true);
            // Perception takes the ship as its owner and is stored back on the ship, so every
            // clone carries both links.
            ai.Perception = Build.Add<Perception>(ai.gameObject, "owner", ai);

            GameObject missile = WorldBody("Missile", prefabs, GameTags.MissileTag, GameLayers.Missile, 0.2f);
            // With simulation and the collider off, a pooled missile neither moves under physics
            // nor collides until something turns them on.
            missile.GetComponent<Rigidbody2D>().simulated = false;
            missile.GetComponent<CircleCollider2D>().enabled = false;
            // The trail sits on a child node and keeps 0.3 seconds of path.
            Build.Add<Missile>(missile, "m_SpriteRenderer", Build.Add<SpriteRenderer>(missile, "sprite", Sprite.Blank("Missile")),
                "m_Rigidbody2D", missile.GetComponent<Rigidbody2D>(), "m_Collider2D", missile.GetComponent<CircleCollider2D>(),
                "m_TailRenderer", Build.Add<TrailRenderer>(Build.Node("Trail", missile.transform), "time", 0.3f));

            GameObject explosion = Build.Node("MissileExplosion", prefabs, false);
            // With stop action Callback, Unity calls OnParticleSystemStopped on this object's
            // scripts when the 0.5-second run ends.
            Build.Add<ParticleSystem>(explosion, "m_Duration", 0.5f, "m_StopAction", ParticleSystemStopAction.Callback);
            Build.Add<MissileExplosion>(explosion);

            GameObject point = Build.Node("PointText", prefabs);
            var pointText = Build.Add<TextMeshPro>(point, "color", Color.green, "fontSize", 15f);
            Build.Add<CollectedPointText>(point, "m_Text", pointText);

            // The health box's trigger circle has radius 0.5, half that of the power field below.
            GameObject box = WorldBody("HealthBox", prefabs, GameTags.HealthBoxTag, GameLayers.HealthBox, 0.5f);
            WorldSprite("Sprite", box.transform);
            Build.Add<HealthBox>(box, "m_Rigidbody2D", box.GetComponent<Rigidbody2D>());

            GameObject field = WorldBody("PowerField", prefabs, GameTags.PowerFieldTag, GameLayers.PowerField, 1f);
            SpriteRenderer fieldSprite = WorldSprite("Visual", field.transform);
            // The power field swaps between its idle and activated sprites on one renderer, and
            // its activated icon is a separate child that starts inactive.
            Build.Add<PowerField>(field, "m_Collider2D", field.GetComponent<CircleCollider2D>(), "m_Rigidbody2D", field.GetComponent<Rigidbody2D>(),
                "m_Visual", fieldSprite.transform, "SpriteRenderer", fieldSprite, "IdleSprite", Sprite.Blank("PowerFieldIdle"),
                "ActivatedSprite", Sprite.Blank("PowerFieldActivated"), "ActivatedIcon", WorldSprite("ActivatedIcon", field.transform, false).gameObject);

            // The player is ship 0 of the container (missiles tell owners by sibling index); it waits hidden for the round.
            Transform ships = Build.Node("Ships").transform;
            // The player differs from AI ships by its detector type and by starting inactive.
            PlayerShip player = WorldShip<PlayerShip, PlayerShipDetector>("Player", ships, false);
            Transform root = player.transform;
            // The glow goes under Visuals, which WorldShip already filled, so it shares the node
            // that carries the ship Animator; alpha 0 keeps it invisible.
            SpriteRenderer glow = WorldSprite("Glow", player.Visuals);
            glow.color = new Color(1f, 1f, 1f, 0f);
            // The detector already exists, so its target-area mesh is built under it and set
            // afterwards.
            Build.Set(player.ShipDetector, "m_TargetArea", Build.Add<CircularMesh>(Build.Node("TargetArea", player.ShipDetector.transform)));
            Transform notes = Build.Node("Notifications", root).transform;
            // Three message texts, Message1 to Message3, start with their renderers off.
            for (int i = 1; i <= 3; i++)
            {
                WorldText("Message" + i, notes).renderer.enabled = false;
            }
            GameObject arrow = Build.Node("DirectionArrow", root, false);
            WorldSprite("Arrow", arrow.transform);
            // The safe-zone meter text is a child of the arrow, so it is shown and hidden with it.
            TextMeshPro meter = WorldText("SafeZoneText", arrow.transform);
            // The same glow renderer is handed to both the player and its notification handler.
            Build.Set(player, "GlowRenderer", glow,
                "m_NotificationHandler", Build.Add<PlayerEventNotificationHandler>(notes.gameObject, "GlowRenderer", glow),
                "m_DirectionArrow", Build.Add<DirectionArrow>(arrow, "m_SafeZoneTextTransform", meter.transform, "m_MeterText", meter));

            Transform pools = Build.Node("Pools").transform;
            WorldPool<MissilePool>("MissilePool", pools, missile.GetComponent<Missile>());
            WorldPool<MissileExplosionPool>("MissileExplosionPool", pools, explosion.GetComponent<MissileExplosion>());
            WorldPool<PointTextPool>("PointTextPool", pools, point.GetComponent<CollectedPointText>());
            // AI clones go into the Ships container rather than their pool's node. The player was
            // added to that container first, so it stays sibling 0.
            WorldPool<AIPool>("AIPool", pools, ai).itemContainer = ships;
            WorldPool<PowerFieldPool>("PowerFieldPool", pools, field.GetComponent<PowerField>());
            WorldPool<HealthBoxPool>("HealthBoxPool", pools, box.GetComponent<HealthBox>());

            GameObject cam = Build.Node("Main Camera");
            // The MainCamera tag is what Camera.main looks for.
            cam.tag = "MainCamera";
            // At z -10 the camera sits in front of sprites at z 0, and FollowingCamera keeps the
            // same offset.
            cam.transform.position = new Vector3(0f, 0f, -10f);
            Build.Add<Camera>(cam, "orthographic", true, "orthographicSize", values.CameraSize);
            Build.Add<FollowingCamera>(cam, "player", player.gameObject, "offset", new Vector3(0f, 0f, -10f), "follow_x", true, "follow_y", true, "lodDistance", 4f);
            Build.Add<CameraShake>(cam, "Target", root);

            GameObject zone = Build.Node("DangerZone");
            // Both meshes are children of the zone node, and the dead-zone mesh's sorting order 2
            // draws it over the danger zone's 1.
            var zones = Build.Add<DangerZoneController>(zone,
                "DangerZoneMesh", Build.Add<NineSlicedMesh>(Build.Node("DangerZoneMesh", zone.transform), "sortingOrder", 1),
                "DeadZoneMesh", Build.Add<NineSlicedMesh>(Build.Node("DeadZoneMesh", zone.transform), "sortingOrder", 2));

            Build.Add<GameManager>(manager, "Values", values, "MapSprite", map, "Player", player, "ShipContainer", ships, "DangerZoneController", zones);
        }

        // The HUD's missile bar and the kill notifier live in the UI part.
        static void LinkGameWorld()
        {
            // Both targets are looked up by type, so this can only run after the world and the UI
            // part are both built.
            Build.Set(Build.Find<GameManager>(), "KillNotifierArea", Build.Find<KillNotifierArea>());
            Build.Set(Build.Find<PlayerShip>(), "m_MissileBarController", Build.Find<MissileBarController>());
        }

        // A ship as its fields hold it: body and trigger circle, turning visuals, upright name/health/rank/crown, detector.
        static TShip WorldShip<TShip, TDetector>(string name, Transform parent, bool active) where TShip : Ship where TDetector : ShipDetector
        {
            GameObject go = WorldBody(name, parent, GameTags.ShipTag, GameLayers.Ship, 0.5f);
            go.SetActive(active);
            go.GetComponent<Rigidbody2D>().simulated = false;
            // The ship component is added before its children, so the detector below can take it
            // as Owner.
            var ship = go.AddComponent<TShip>();
            var visuals = Build.Node("Visuals", go.transform).transform;
            SpriteRenderer sprite = WorldSprite("Sprite", visuals);
            var trail = Build.Add<TrailRenderer>(Build.Node("Trail", go.transform));
            GameObject blast = Build.Node("Explosion", go.transform, false);
            Build.Add<ParticleSystem>(blast);
            // UIVisuals lies beside Visuals, outside the node that carries the ship Animator.
            Transform ui = Build.Node("UIVisuals", go.transform).transform;
            var nameText = Build.Add<TextMesh>(Build.Node("Name", ui));
            SpriteRenderer health = WorldSprite("HealthBar", ui);
            TextMeshPro kills = WorldText("KillCount", ui);
            TextMeshPro rank = WorldText("Rank", ui);
            SpriteRenderer crown = WorldSprite("Crown", ui);
            SpriteRenderer target = WorldSprite("TargetMark", ui);
            target.enabled = false;
            var detector = Build.Add<TDetector>(Build.Node("Detector", go.transform), "Owner", ship);
            // ShipAlphaChanger covers the sprite, health bar, crown, name, kill and rank texts and
            // the trail, but not the target mark or any glow added later.
            return Build.Set(ship, "m_SpriteRenderer", sprite, "m_Rigidbody2D", go.GetComponent<Rigidbody2D>(), "m_Collider2D", go.GetComponent<CircleCollider2D>(),
                "m_TailRenderer", trail, "m_Animator", Build.Add<Animator>(visuals.gameObject), "m_ExplosionParticle", blast, "m_TargetSprite", target,
                "m_ShipDetector", detector, "m_HealthBar", health, "m_KillCountText", kills, "m_NameText", nameText, "m_RankText", rank,
                "Visuals", visuals, "UIVisuals", ui, "m_CrownAnimator", Build.Add<Animator>(crown.gameObject),
                "ShipAlphaChanger", Build.Add<ShipAlphaChanger>(go, "SpriteRenderers", new[] { sprite, health, crown }, "TextMeshs", new[] { nameText },
                    "TextMeshPros", new[] { kills, rank }, "Renderers", new Renderer[] { trail }));
        }

        // A physics object the way the scripts test it: tag and layer on the GameObject that holds its body and circle.
        static GameObject WorldBody(string name, Transform parent, string tag, GameLayers layer, float radius)
        {
            GameObject go = Build.Node(name, parent);
            go.tag = tag;
            // GameLayers is turned into Unity's integer layer through Value.
            go.layer = layer.Value;
            Build.Add<Rigidbody2D>(go);
            // Tag, layer, body and circle all sit on the one returned GameObject.
            Build.Add<CircleCollider2D>(go, "radius", radius);
            return go;
        }

        static T WorldPool<T>(string name, Transform parent, Component prefab) where T : Component
        {
            GameObject go = Build.Node(name, parent);
            // Each pool keeps its items under its own node unless a caller replaces itemContainer
            // afterwards.
            return Build.Add<T>(go, "itemContainer", go.transform, "itemPrefab", prefab);
        }

        static SpriteRenderer WorldSprite(string name, Transform parent, bool active = true)
        {
            // Each sprite is a blank one named after its node.
            return Build.Add<SpriteRenderer>(Build.Node(name, parent, active), "sprite", Sprite.Blank(name));
        }

        static TextMeshPro WorldText(string name, Transform parent)
        {
            // The text is built with default settings, and callers adjust it afterwards.
            return Build.Add<TextMeshPro>(Build.Node(name, parent));
        }
    }
}
