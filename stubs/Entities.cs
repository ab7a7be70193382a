// Stand-in for GTA V and its script host ScriptHookVDotNet v2: the entities, blips and models of
// the in-memory world. An attached entity's position is its parent's plus the offset turned by
// the parent's heading.
using System;
using System.Collections.Generic;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public class Entity
    {
        Vector3 position, rotation;
        Entity parent;
        Vector3 offset, offsetRotation;
        Blip blip;

        internal Entity(Model model, Vector3 position, float heading)
        {
            Model = model;
            this.position = position;
            rotation = new Vector3(0f, 0f, heading);
            HasCollision = true;
            IsVisible = true;
            Health = 200;
            ScriptHost.Entities.Add(this);
        }

        public Model Model { get; private set; }
        public bool IsVisible { get; set; }
        public bool HasCollision { get; set; }
        public bool FreezePosition { get; set; }
        public int LodDistance { get; set; }
        public bool IsInvincible { get; set; }
        public int Health { get; set; }
        public bool IsDead { get { return Health <= 0; } }
        public bool IsAlive { get { return !IsDead; } }

        public Vector3 Position
        {
            get { return parent == null ? position : parent.Position + ScriptHost.Turn(offset, parent.Heading); }
            set { parent = null; position = value; }
        }

        public Vector3 Rotation
        {
            get { return parent == null ? rotation : parent.Rotation + offsetRotation; }
            set { rotation = value; }
        }

        public float Heading
        {
            get { return Rotation.Z; }
            set { rotation.Z = value; }
        }

        public Vector3 ForwardVector { get { return ScriptHost.Turn(new Vector3(0f, 1f, 0f), Heading); } }

        public Blip CurrentBlip { get { return blip ?? new Blip(null, new Vector3(), false); } }

        public Blip AddBlip()
        {
            blip = new Blip(this, Position);
            return blip;
        }

        public void AttachTo(Entity entity, int boneIndex)
        {
            AttachTo(entity, boneIndex, new Vector3(), new Vector3());
        }

        /// <summary>
        /// boneIndex is ignored in this stub: the child follows the parent's position turned by its
        /// heading, where the game attaches it to that bone and follows the bone's movement.
        /// </summary>
        public void AttachTo(Entity entity, int boneIndex, Vector3 position, Vector3 rotation)
        {
            parent = entity;
            offset = position;
            offsetRotation = rotation;
        }

        public bool Exists() { return ScriptHost.Entities.Contains(this); }

        public void Delete()
        {
            ScriptHost.Entities.Remove(this);
            if (blip != null) blip.Remove();
        }
    }

    public sealed class Prop : Entity
    {
        internal Prop(Model model, Vector3 position, Vector3 rotation) : base(model, position, rotation.Z) { Rotation = rotation; }
    }

    public sealed class Vehicle : Entity
    {
        internal Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading) { }

        public VehicleLockStatus LockStatus { get; set; }
        public VehicleColor PrimaryColor { get; set; }
        public VehicleColor SecondaryColor { get; set; }
    }

    public sealed class Ped : Entity
    {
        internal readonly Dictionary<int, int[]> Variation = new Dictionary<int, int[]>();
        internal readonly Dictionary<int, int[]> Props = new Dictionary<int, int[]>();

        internal Ped(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            Task = new Tasks(this);
            Weapons = new WeaponCollection();
        }

        public Tasks Task { get; private set; }
        public WeaponCollection Weapons { get; private set; }
        public int RelationshipGroup { get; set; }
        /// <summary>
        /// Always null in this stub, even for a ped in a vehicle, unlike the game, which gives the
        /// vehicle the ped is in.
        /// </summary>
        public Vehicle CurrentVehicle { get { return null; } }

        // The animation the ped plays ("dictionary name"), the ped it fights, and whether its weapon is silenced.
        public string Animation { get; internal set; }
        public Ped Target { get; internal set; }
        public bool Silenced { get; set; }

        public bool IsJumping { get { return this == Game.Player.Character && Game.IsControlPressed(2, Control.Jump); } }

        // The player shoots while Attack is held with a weapon in hand; another ped while it fights armed.
        public bool IsShooting
        {
            get
            {
                bool armed = Weapons.Current.Hash != WeaponHash.Unarmed && IsAlive;
                return armed && (this == Game.Player.Character ? Game.IsControlPressed(2, Control.Attack) : Target != null);
            }
        }

        public bool IsInCombatAgainst(Ped target) { return Target == target; }

        /// <summary>
        /// Does nothing in this stub, where the game gives the ped a random outfit.
        /// </summary>
        public void RandomizeOutfit() { }

        /// <summary>
        /// Gives the enum's own value here, where the game looks up the bone's index on the ped's
        /// skeleton.
        /// </summary>
        public int GetBoneIndex(Bone bone) { return (int)bone; }
    }

    public sealed class Tasks
    {
        readonly Ped ped;

        internal Tasks(Ped ped) { this.ped = ped; }

        public void PlayAnimation(string animDict, string animName) { PlayAnimation(animDict, animName, 8f, -1, AnimationFlags.None); }

        /// <summary>
        /// speed, duration and flags are ignored: only the animation's name is recorded and it
        /// stays until cleared, unlike the game, which honours them.
        /// </summary>
        public void PlayAnimation(string animDict, string animName, float speed, int duration, AnimationFlags flags)
        {
            ped.Animation = animDict + " " + animName;
        }

        public void ClearAll()
        {
            ped.Animation = null;
            ped.Target = null;
        }

        /// <summary>
        /// Only clears the animation here; the game gives the ped a task to wander around the
        /// position.
        /// </summary>
        public void WanderAround(Vector3 position, float radius) { ped.Animation = null; }

        public void FightAgainst(Ped target) { ped.Target = target; }
    }

    public sealed class Weapon
    {
        internal Weapon(WeaponHash hash) { Hash = hash; }

        public WeaponHash Hash { get; private set; }
    }

    public sealed class WeaponCollection
    {
        readonly List<Weapon> weapons = new List<Weapon>();

        internal WeaponCollection() { Current = new Weapon(WeaponHash.Unarmed); }

        public Weapon Current { get; private set; }

        // The weapon given last counts as the best one.
        public Weapon BestWeapon { get { return weapons.Count == 0 ? Current : weapons[weapons.Count - 1]; } }

        public Weapon Give(WeaponHash hash, int ammoCount, bool equipNow, bool isAmmoLoaded)
        {
            var weapon = new Weapon(hash);
            weapons.Add(weapon);
            if (equipNow) Current = weapon;
            return weapon;
        }

        public void Select(Weapon weapon) { Current = weapon; }
    }

    public sealed class Blip
    {
        readonly Entity entity;
        readonly Vector3 position;

        internal Blip(Entity entity, Vector3 position, bool live = true)
        {
            this.entity = entity;
            this.position = position;
            if (live) ScriptHost.Blips.Add(this);
        }

        public Vector3 Position { get { return entity != null ? entity.Position : position; } }
        public BlipSprite Sprite { get; set; }
        public BlipColor Color { get; set; }
        public string Name { get; set; }
        public bool ShowRoute { get; set; }
        public bool IsShortRange { get; set; }
        public float Scale { get; set; }

        public bool Exists() { return ScriptHost.Blips.Contains(this); }

        public void Remove() { ScriptHost.Blips.Remove(this); }
    }

    public sealed class Camera
    {
        public bool IsActive { get; set; }

        public void Destroy() { IsActive = false; }
    }

    public struct Model
    {
        readonly string name;

        public Model(string name) { this.name = name; }

        public int Hash { get { return Game.GenerateHash(name); } }
        public bool IsValid { get { return !string.IsNullOrEmpty(name); } }
        public bool IsInCdImage { get { return IsValid; } }
        public bool IsLoaded { get { return ScriptHost.Models.Contains(Hash); } }

        /// <summary>
        /// Any non-empty name loads at once here, whatever the timeout, where the game loads only
        /// models in its data and may need time.
        /// </summary>
        public bool Request(int timeout)
        {
            if (IsValid) ScriptHost.Models.Add(Hash);
            return IsLoaded;
        }

        public static implicit operator Model(string name) { return new Model(name); }
        public static bool operator ==(Model a, Model b) { return a.Hash == b.Hash; }
        public static bool operator !=(Model a, Model b) { return a.Hash != b.Hash; }
        public override bool Equals(object obj) { return obj is Model && (Model)obj == this; }
        public override int GetHashCode() { return Hash; }
        public override string ToString() { return name; }
    }

    public sealed class RaycastResult
    {
        internal RaycastResult(Entity hit) { HitEntity = hit; }

        public bool DitHitEntity { get { return HitEntity != null; } }
        public Entity HitEntity { get; private set; }
    }
}
