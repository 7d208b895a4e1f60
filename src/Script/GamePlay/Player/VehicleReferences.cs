/*
 * Per-vehicle prefab component that holds references to the vehicle's parts, audio and particles,
 * together with its damage, suspension and nitro tuning values. Awake caches the Rigidbody2D,
 * WheelJoint2D and SpriteRenderer components from the assigned Chassis, FrontWheel, RealWheel and
 * Door. Code that reads the hidden fields must run after Awake.
 */
using UnityEngine;

namespace Script.GamePlay.Player
{
    public class VehicleReferences : MonoBehaviour
    {
        /// <summary>
        /// VehicleSetUp uses this value as the dictionary key, so each vehicle prefab needs a
        /// distinct value.
        /// </summary>
        public Vehicles VehicleType;

        [Header(("Transforms"))] public Transform Chassis, FrontWheel, RealWheel;
        public Door Door;
        public ParticleSystem NitroFlames;
        [SerializeField] private Transform _centreOfMass;
        [HideInInspector] public Rigidbody2D ChassisBody, FrontWheelBody, RearWheelBody;
        [HideInInspector] public WheelJoint2D FrontWheelJoint, RearWheelJoint;

        [Header(("Audio"))] public AudioSource HighAccelClip;
        public AudioSource LowAccelClip, HighDecelClip, LowDecelClip;

        [Header(("Particles"))] public ParticleSystem FrontWheelSpinParticles, RearWheelSpinParticles;

        /// <summary>
        /// Range attributes only limit the Inspector sliders; code can still assign values outside
        /// them.
        /// </summary>
        [Header("Health Properties"), Range(10, 500)]
        public float ImpactForceToBeDamaged = 20;
        [Range(20, 500)]
        public float CumulativeImpactForceToBeDamaged = 50;

        [Range(10, 500)]
        public float ImpactForceToLoseDoors = 70;
        [Range(20, 500)]
        public float CumulativeImpactForceToLoseDoors = 120;

        [Range(20, 500)]
        public float ImpactForceToExplode = 150;
        [Range(20, 500)]
        public float CumulativeImpactForceToExplode = 250;

        [Range(-3, 3)]
        public float frontWheelAnchorY = -1.5f;
        [Range(-3, 3)]
        public float rearWheelAnchorY = -1.5f;

        [Header("Nitro Boost Amount")]
        public float MaxNitroBoost = 10.0f;

        [Header("Front Wheel Suspension values"), Range(0, 1)]
        public float SuspensionDamping = 0.6f;
        [Range(8, 20)]
        public float SuspensionFrequency = 10.0f;
        [Header("Rear Wheel Suspension values"), Range(0, 1)]
        public float RearSuspensionDamping = 0.6f;
        [Range(8, 20)]
        public float RearSuspensionFrequency = 10.0f;

        [HideInInspector] public SpriteRenderer ChassisSprite, DoorSprite;

        void Awake()
        {
            ChassisBody = Chassis.GetComponent<Rigidbody2D>();
            FrontWheelJoint = FrontWheel.GetComponent<WheelJoint2D>();
            // The rear wheel's joint and body come from the RealWheel transform.
            RearWheelJoint = RealWheel.GetComponent<WheelJoint2D>();
            FrontWheelBody = FrontWheel.GetComponent<Rigidbody2D>();
            RearWheelBody = RealWheel.GetComponent<Rigidbody2D>();
            ChassisSprite = Chassis.GetComponent<SpriteRenderer>();
            // Door must have a SpriteRenderer on the same object, or DoorSprite stays null.
            DoorSprite = Door.GetComponent<SpriteRenderer>();
        }
    }
}
