/*
 * Star-car variant of Junker. Its Start fills the base-class references through the public
 * properties, because the underlying fields are private, makes the body kinematic and flags the
 * car as a star car.
 */
using UnityEngine;
using Script.GamePlay.StackCars;
using Script.GamePlay.Player;

namespace Script.GamePlay.StarCars
{
    public class StarCar : Junker
    {
        void Start()
        {
            ChassisSpriteRenderer = GetComponent<SpriteRenderer>();
            Door = GetComponentInChildren<Door>();
            DoorSpriteRenderer = Door.GetComponent<SpriteRenderer>();
            Body = GetComponent<Rigidbody2D>();

            Body.bodyType = RigidbodyType2D.Kinematic;

            IsStarCar = true;
        }
    }
}
