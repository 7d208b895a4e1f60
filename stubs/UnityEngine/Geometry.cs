// Stand-in for Unity's UnityEngine.Rect, written for this project: a 2D rectangle by position and size.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public Rect(Vector2 position, Vector2 size)
            : this(position.x, position.y, size.x, size.y)
        {
        }

        /// <summary>
        /// x, y, width, height and size are read-only here, unlike Unity's Rect, where each can
        /// also be set.
        /// </summary>
        public float x => m_XMin;

        public float y => m_YMin;

        public float width => m_Width;

        public float height => m_Height;

        [JsonIgnore]
        public Vector2 size => new Vector2(m_Width, m_Height);
    }
}
