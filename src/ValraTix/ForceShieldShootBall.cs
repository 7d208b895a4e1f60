/*
 * On each Fire1 press, spawns a copy of the bullet rigidbody at this object. It aims the copy at
 * the world point under the mouse, ten units from the main camera, and pushes it along its forward
 * axis with force speed.
 */
using UnityEngine;

namespace ValraTix
{
    public class ForceShieldShootBall : MonoBehaviour
    {
        public Rigidbody bullet;
        public float speed = 1000.0f;
        private float distance = 10.0f;
        public Transform origshoot;

        // Update is called once per frame
        void Update()
        {
            if (Input.GetButtonDown("Fire1"))
            {
                // ScreenToWorldPoint reads the z value as the distance in front of the camera.
                Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
                position = Camera.main.ScreenToWorldPoint(position);
                Rigidbody instance = Instantiate(bullet, this.transform.position, Quaternion.identity) as Rigidbody;
                instance.transform.LookAt(position);
                instance.AddForce(instance.transform.forward * speed);
            }
        }
    }

}
