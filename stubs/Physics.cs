// Stand-in for Unity's physics: a sphere body under gravity against box colliders, enough for a
// ball that lands on parts and passes through triggers. Not PhysX.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>();
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float ContactSlop = 0.02f;

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var active = Engine.objects.Where(o => o.activeInHierarchy).ToList();
            var boxes = active.SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
            foreach (var body in active.SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
            {
                var sphere = body.GetComponent<SphereCollider>();
                if (!body.gameObject.activeInHierarchy || sphere == null) continue;
                if (body.useGravity) body.velocity = body.velocity + gravity * dt;
                body.transform.position = body.transform.position + body.velocity * dt;
                body.contacts.RemoveWhere(c => !c.gameObject.activeInHierarchy);
                foreach (var box in boxes)
                    if (box.gameObject.activeInHierarchy) Touch(body, sphere.radius, box);
            }
        }

        // The box is measured in its own axes, at the scale of one.
        static void Touch(Rigidbody body, float radius, BoxCollider box)
        {
            Vector3 local = box.transform.InverseTransformPoint(body.transform.position) - box.center;
            Vector3 half = box.size / 2;
            var closest = new Vector3(System.Math.Clamp(local.x, -half.x, half.x), System.Math.Clamp(local.y, -half.y, half.y), System.Math.Clamp(local.z, -half.z, half.z));
            Vector3 away = local - closest;
            float distance = away.magnitude;
            if (distance >= radius)
            {
                if (distance > radius + ContactSlop) body.contacts.Remove(box);
                return;
            }
            Vector3 point = box.transform.TransformPoint(closest + box.center);
            bool isNew = body.contacts.Add(box);
            if (box.isTrigger)
            {
                if (isNew) Message(body, "OnTriggerEnter", box);
                return;
            }
            Vector3 normal = box.transform.rotation * (distance > 0 ? away / distance : Vector3.up);
            body.transform.position = body.transform.position + normal * (radius - distance);
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0) body.velocity = body.velocity - normal * into;
            if (isNew) Message(body, "OnCollisionEnter", new Collision { collider = box, contacts = new[] { new ContactPoint { point = point } } });
        }

        static void Message(Rigidbody body, string message, object argument)
        {
            foreach (var behaviour in body.gameObject.components.OfType<Behaviour>().ToList())
                if (behaviour.enabled) behaviour.Send(message, argument);
        }
    }
}
