/*
 * Models one stacked vehicle. It stays kinematic until something hits it, then turns dynamic and
 * damages itself in stages according to collision speed. A child JunkerTriggerCollider reports
 * trigger contacts into a neighbour list. When any Junker wakes, it raises the static
 * OnJunkerAwoken; every enabled Junker checks whether the sender is one of its neighbours and
 * wakes in turn, so contact spreads through a stack. OnCollisionEnter2D adds each impact speed to
 * a running total and, at most once each, removes the doors, explodes and marks the car damaged,
 * awarding score, XP and stats and raising static events for listeners.
 */
using UnityEngine;
using Script.GamePlay.Player;
using Script.GamePlay.PFX;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using Script.Data;

namespace Script.GamePlay.StackCars
{
    public class Junker : MonoBehaviour
    {
        /// <summary>
        /// Switches the inspector between the star-car fields (XP, Points, StarCarType) and the
        /// stack-car fields. It also decides which score and XP values the collision handler
        /// awards.
        /// </summary>
        public bool IsStarCar;

        [ShowIf("IsStarCar")] public int XP = 5;

        [ShowIf("IsStarCar")] public int Points = 100;

        [HideIf("IsStarCar")] public Junker_Enum JunkerType;

        [ShowIf("IsStarCar")] public Vehicles StarCarType;

        [HideIf("IsStarCar")] public int CurrentSkin;

        /// <summary>
        /// Each stage has a pair of thresholds in OnCollisionEnter2D. The instant value is compared
        /// with a single impact's relative speed, and the cumulative value with the running
        /// _combinedImpactForce; whichever is exceeded first triggers the stage.
        /// </summary>
        [Range(10.0f, 500.0f)] public float ImpactForceToBeDamaged; //instantaneous damage
        [Range(20.0f, 500.0f)] public float CumulativeImpactForceToBeDamaged; //cumulative damage
        [Range(10.0f, 500.0f)] public float ImpactForceToLoseDoors; //instantaneous damage
        [Range(20.0f, 500.0f)] public float CumulativeImpactForceToLoseDoors; //cumulative damage
        [Range(20.0f, 500.0f)] public float ImpactForceToExplode; //instantaneous damage
        [Range(20.0f, 500.0f)] public float CumulativeImpactForceToExplode; //cumulative damage
        /// <summary>
        /// Indexed by stage: 0 when damaged, 1 when the doors come off, 2 on explosion. Stack cars
        /// need at least three entries in both arrays.
        /// </summary>
        [HideIf("IsStarCar")] public int[] DamageXPValues;
        [HideIf("IsStarCar")] public int[] DamageScoreValues;

        /// <summary>
        /// Indexed by CurrentSkin. The damaged arrays are read with the same indices, so they must
        /// be at least as long.
        /// </summary>
        [HideIf("IsStarCar")] public Sprite[] Chassis;
        [HideIf("IsStarCar")] public Sprite[] Doors;
        public Sprite[] DamagedChassis;
        public Sprite[] DamagedDoors;

        private SpriteRenderer _chassisSpriteRenderer;
        private SpriteRenderer _doorSpriteRenderer;

        private Door _door;
        /// <summary>
        /// Index into Doors and DamagedDoors. It usually equals CurrentSkin, but Start picks it at
        /// random a quarter of the time.
        /// </summary>
        private int _doorSpriteOffset;
        private Rigidbody2D _body;
        private bool _isDamaged = false;
        private bool _doorsRemoved = false;
        private bool _hasExploded = false;
        private bool _alreadyHitByFlamingTire = false;
        /// <summary>
        /// Sum of every impact speed of at least 10. It is never reset, so several moderate hits
        /// can reach the cumulative thresholds.
        /// </summary>
        private float _combinedImpactForce = 0;
        private Color _burntColour = new Color(0.3f, 0.3f, 0.3f, 1);
        
        
        /// <summary>
        /// Junkers whose colliders entered this car's trigger. The list may hold duplicates or null
        /// entries; the wake check tolerates these because it only looks for a reference matching
        /// the sender.
        /// </summary>
        private List<Junker> _neighbours = new List<Junker>();

        public static event JunkerCollision OnJunkerCollision;

        public delegate void JunkerCollision();

        public static event JunkerDamaged OnJunkerDamaged;

        public delegate void JunkerDamaged();

        public static event JunkerExploded OnJunkerExploded;

        public delegate void JunkerExploded();

        /// <summary>
        /// Raised with the sender whenever a Junker turns dynamic. Every enabled Junker listens, so
        /// one wake can cascade through the whole stack.
        /// </summary>
        public static event JunkerAwoken OnJunkerAwoken;

        public delegate void JunkerAwoken(Junker wokenJunker);
        
        public static event BonusEarned OnBonusEarned;

        public delegate void BonusEarned(string bonusName, int amount);
        
        public static event StarCarDestroyed OnStarCarDestroyed;

        public delegate void StarCarDestroyed(Vehicles starCar);
        
        /// <summary>
        /// Set once the body has been made dynamic, either by a collision or by a neighbour waking.
        /// It stops the car waking twice and re-raising the wake events.
        /// </summary>
        private bool _hasCollided = false;
        private JunkerTriggerCollider _junkerTriggerCollider;

        #region Properties

        public SpriteRenderer ChassisSpriteRenderer
        {
            get { return _chassisSpriteRenderer; }
            set { _chassisSpriteRenderer = value; }
        }

        public SpriteRenderer DoorSpriteRenderer
        {
            get { return _doorSpriteRenderer; }
            set { _doorSpriteRenderer = value; }
        }

        public Door Door
        {
            get { return _door; }
            set { _door = value; }
        }

        public Rigidbody2D Body
        {
            get { return _body; }
            set { _body = value; }
        }

        #endregion //Properties



        /// <summary>
        /// Sets up references and sprites from CurrentSkin. Start runs after the code that called
        /// Instantiate, so a skin assigned right after Instantiate is the one shown. The body is
        /// made kinematic so the stack keeps its placed shape until woken.
        /// </summary>
        private void Start()
        {
            _chassisSpriteRenderer = GetComponent<SpriteRenderer>();
            _door = GetComponentInChildren<Door>();
            _doorSpriteRenderer = _door.GetComponent<SpriteRenderer>();
            _chassisSpriteRenderer.sprite = Chassis[CurrentSkin];
            _junkerTriggerCollider = GetComponentInChildren<JunkerTriggerCollider>();
            _doorSpriteOffset = CurrentSkin;
            
            
            // A 25% chance to use any door sprite, so the door can mismatch the chassis. The
            // damaged door uses the same index, so DamagedDoors needs at least as many entries as
            // Doors.
            if (Random.value < 0.25f)
            {
                _doorSpriteOffset = Random.Range(0, Doors.Length);
            }

            _doorSpriteRenderer.sprite = Doors[_doorSpriteOffset];
            _door.DoorSprite = Doors[_doorSpriteOffset];
            _door.DoorDamagedSprite = DamagedDoors[_doorSpriteOffset];
            _body = GetComponent<Rigidbody2D>();

            _body.bodyType = RigidbodyType2D.Kinematic;
        }

        /// <summary>
        /// Only picks the index; Start applies the sprite, so this must be called before Start
        /// runs, for example straight after Instantiate.
        /// </summary>
        public void SetRandomSkin()
        {
            CurrentSkin = Random.Range(0, Chassis.Length);
        }

        /// <summary>
        /// Called by the child trigger for every object that enters it, so the list keeps growing
        /// while the trigger is enabled.
        /// </summary>
        public void AddToTriggerList(Junker localJunker)
        {
            _neighbours.Add(localJunker);
        }

        /// <summary>
        /// Each instance subscribes to the static event, so every raise reaches every enabled
        /// Junker. Unsubscribing in OnDisable stops disabled or destroyed cars being called.
        /// </summary>
        private void OnEnable()
        {
            OnJunkerAwoken += neighbourWokenCheck;
        }

        private void OnDisable()
        {
            OnJunkerAwoken -= neighbourWokenCheck;
        }

        void neighbourWokenCheck(Junker wokenjunker)
        {
            // The trigger can report its own owner, and the sender also hears its own event, so
            // self-wakes are ignored.
            if (wokenjunker == this)
            {
                return;
            }

            if (_hasCollided)
            {
                return;
            }

            int i = -1;
            int l = _neighbours.Count;
            // Example: A wakes, and B holds A in its list. B sets _hasCollided before raising
            // OnJunkerAwoken(B), so when that nested raise reaches B again, or reaches A, the
            // early returns stop the recursion.
            while (++i != l)
            {
                if (_neighbours[i] == wokenjunker)
                {
                    if (_hasCollided)
                    {
                        break;
                    }

                    _hasCollided = true;
                    if (_junkerTriggerCollider != null)
                    {
                        _junkerTriggerCollider.DisableCollider();
                    }

                    // OnJunkerCollision is raised here as well as on a real hit, so the stack
                    // handler starts tracking however the first car wakes.
                    _body.bodyType = RigidbodyType2D.Dynamic;
                    if (OnJunkerCollision != null)
                    {
                        OnJunkerCollision();
                    }

                    if (OnJunkerAwoken != null)
                    {
                        OnJunkerAwoken(this);
                    }

                    break;
                }
            }
            
        }

        /// <summary>
        /// The first contact performs the same wake steps as neighbourWokenCheck; later contacts
        /// skip them. Impacts slower than 10 end here without touching the running total.
        /// </summary>
        public void OnCollisionEnter2D(Collision2D collision)
        {
            GameController gameController = GameController.Instance;
            PFXHandler pFXHandler = gameController.PFXHandler;

            if (!_hasCollided)
            {
                _hasCollided = true;
                if (_junkerTriggerCollider != null)
                {
                    _junkerTriggerCollider.DisableCollider();
                }

                _body.bodyType = RigidbodyType2D.Dynamic;
                if (OnJunkerCollision != null)
                {
                    OnJunkerCollision();
                }
                
                if (OnJunkerAwoken != null)
                {
                    OnJunkerAwoken(this);
                }
            }

            // The magnitude of the two bodies' relative velocity serves as the impact force; mass
            // plays no part.
            float impactForce = collision.relativeVelocity.magnitude;

            if (impactForce < 10.0f)
            {
                return;
            }

            var cp = collision.contacts[0];
            var pos = cp.point;
            var go = collision.collider.gameObject;

            // Accumulated before the stage checks, so the current hit can itself cross a
            // cumulative threshold. Example: with ImpactForceToLoseDoors 80 and
            // CumulativeImpactForceToLoseDoors 60, hits of 30 and 35 total 65, so the second hit
            // removes the doors.
            _combinedImpactForce += impactForce;

            
            //Do changes that should only ever happen once.

            if (impactForce > 10.0f)
            {
                // Sparks and the metal sound play on every qualifying hit against an object tagged
                // Metal, not just once.
                if (go.CompareTag("Metal"))
                {
                    pFXHandler.RequestSparks(pos);
                    gameController.SFXHandler.RequestMetalImpact(pos);
                }

                // Doors stage, run at most once. Stack cars award the index-1 values, add them to
                // the TotalCost stat and raise the doors bonus; star cars award their flat Points
                // and XP.
                if (!_doorsRemoved)
                {
                    if (impactForce > ImpactForceToLoseDoors)
                    {
                        _doorsRemoved = true;
                        _door.BreakJoint();

                        if (!IsStarCar)
                        {
                            gameController.IncScore(DamageScoreValues[1], pos);
                            gameController.IncXP(DamageXPValues[1]);
                    
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, DamageScoreValues[1]);
                            if (OnBonusEarned != null)
                            {
                                OnBonusEarned("Only Blow the Doors Off Bonus", 1);
                            }
                        }
                        else
                        {
                            gameController.IncScore(Points, pos);
                            gameController.IncXP(XP);
                            
                        }
                        
                    }
                    else if (_combinedImpactForce > CumulativeImpactForceToLoseDoors)
                    {
                        _doorsRemoved = true;
                        _door.BreakJoint();

                        if (!IsStarCar)
                        {
                            gameController.IncScore(DamageScoreValues[1], pos);
                            gameController.IncXP(DamageXPValues[1]);
                            
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, DamageScoreValues[1]);
                            if (OnBonusEarned != null)
                            {
                                OnBonusEarned("Only Blow the Doors Off Bonus", 1);
                            }
                        }
                        else
                        {
                            gameController.IncScore(Points, pos);
                            gameController.IncXP(XP);
                                                       
                        }
                        
                    }
                }
            
                // Explosion stage. triggerSmallExplosion sets _hasExploded, so this also runs at
                // most once; star cars add Points to TotalCost here as well.
                if (!_hasExploded)
                {
                    if (impactForce > ImpactForceToExplode)
                    {
                        triggerSmallExplosion(pos);
                        if (!IsStarCar)
                        {
                            gameController.IncScore(DamageScoreValues[2], pos);
                            gameController.IncXP(DamageXPValues[2]);
                            
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, DamageScoreValues[2]);
                        }
                        else
                        {
                            gameController.IncScore(Points, pos);
                            gameController.IncXP(XP);

                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, Points);
                        }
                        if (OnJunkerExploded != null)
                        {
                            OnJunkerExploded();
                        }

                        // JunkerType is checked whatever IsStarCar says. A concrete mixer also
                        // reports to the challenge handler and raises its bonus.
                        if (JunkerType == Junker_Enum.ConcreteMixer)
                        {
                            ChallengeHandler.Instance.ConcreteMixerDestroyed();
                            if (OnBonusEarned != null)
                            {
                                OnBonusEarned("Concrete Destruction Bonus", 1);
                            }
                        }
                    }
                    else if (_combinedImpactForce > CumulativeImpactForceToExplode)
                    {
                        triggerSmallExplosion(pos);
                        if (!IsStarCar)
                        {
                            gameController.IncScore(DamageScoreValues[2], pos);
                            gameController.IncXP(DamageXPValues[2]);
                            
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, DamageScoreValues[2]);
                        }
                        else
                        {
                            gameController.IncScore(Points, pos);
                            gameController.IncXP(XP);
                            
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, Points);
                        }
                        if (OnJunkerExploded != null)
                        {
                            OnJunkerExploded();
                        }

                        if (JunkerType == Junker_Enum.ConcreteMixer)
                        {
                            ChallengeHandler.Instance.ConcreteMixerDestroyed();
                            if (OnBonusEarned != null)
                            {
                                OnBonusEarned("Concrete Destruction Bonus", 1);
                            }
                        }
                    }
                }
            
                // Damage stage, checked last, so one hard hit can remove the doors, explode and
                // damage the car in a single call. OnJunkerDamaged is what the stack handler
                // counts as a destroyed car; star cars also raise OnStarCarDestroyed here.
                if (!_isDamaged)
                {
                    if (impactForce > ImpactForceToBeDamaged)
                    {
                        _isDamaged = true;
                        _door.ChangeToDamaged();
                        gameController.CameraHandler.TriggerScreenShake();
                        // Star cars also read DamagedChassis with CurrentSkin. Their skin field is
                        // hidden in the inspector and keeps its stored value.
                        _chassisSpriteRenderer.sprite = DamagedChassis[CurrentSkin];
                    
                        if (!IsStarCar)
                        {
                            gameController.IncScore(DamageScoreValues[0], pos);
                            gameController.IncXP(DamageXPValues[0]);
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, DamageScoreValues[0]);
                        }
                        else
                        {
                            gameController.IncScore(Points, pos);
                            gameController.IncXP(XP);
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, Points);
                            if (OnStarCarDestroyed != null)
                            {
                                OnStarCarDestroyed(StarCarType);
                            }
                        }
                        

                        if (OnJunkerDamaged != null)
                        {
                            OnJunkerDamaged();
                        }
                    }
                    else if (_combinedImpactForce > CumulativeImpactForceToBeDamaged)
                    {
                        _door.ChangeToDamaged();
                        _isDamaged = true;
                        gameController.CameraHandler.TriggerScreenShake();
                        _chassisSpriteRenderer.sprite = DamagedChassis[CurrentSkin];
                    
                        if (!IsStarCar)
                        {
                            gameController.IncScore(DamageScoreValues[0], pos);
                            gameController.IncXP(DamageXPValues[0]);
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, DamageScoreValues[0]);
                        }
                        else
                        {
                            gameController.IncScore(Points, pos);
                            gameController.IncXP(XP);
                            
                            DataManager.Data.Stats.IncStat(Stats_SO.StatOffsets.TotalCost, Points);
                            
                            if (OnStarCarDestroyed != null)
                            {
                                OnStarCarDestroyed(StarCarType);
                            }
                        }
                        

                        if (OnJunkerDamaged != null)
                        {
                            OnJunkerDamaged();
                        }
                    }
                }    
            }
            
        }

        /// <summary>
        /// Sets _hasExploded first so the caller's stage cannot repeat. It then requests the
        /// explosion, a fire attached to this transform, camera effects and sound.
        /// </summary>
        private void triggerSmallExplosion(Vector2 pos)
        {
            _hasExploded = true;
            GameController gameController = GameController.Instance;
            gameController.PFXHandler.RequestExplosion(pos);
            gameController.PFXHandler.RequestFire(transform.position, transform);
            gameController.CameraHandler.TriggerBlur();
            gameController.CameraHandler.TriggerScreenShake();
            gameController.CameraHandler.TriggerBrightness();
            gameController.SFXHandler.RequestExplosion(pos);
            // The impulse is scaled by mass, so the upward speed gained is 20 whatever the weight
            // (mass 2 gives an impulse of 40). Applying it at the contact point can also add spin.
            _body.AddForceAtPosition(Vector2.up * _body.mass * 20, pos, ForceMode2D.Impulse);
            // DOTween fades the chassis colour towards dark grey over 5 seconds. A later swap to
            // the damaged sprite keeps the tint, because only the renderer colour is tweened.
            _chassisSpriteRenderer.DOColor(_burntColour, 5.0f);
        }
    }
}
