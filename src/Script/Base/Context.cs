/*
 * Holds one object per type for global lookup, on a single persistent component that survives
 * scene loads. Managers register themselves through Add and are fetched with Get<T>. The instance
 * is found lazily on first access, and extra copies are destroyed in Awake. A small pause/focus
 * tracker shares the same object.
 */
using System;
using System.Collections.Generic;
using Script.Extensions;
using UnityEngine;

namespace Script.Base
{
    public class Context : MonoBehaviour
    {
        private static Context _instance;
        private static bool _isAppQuitting;
        
        public static Context Instance
        {
            get
            {
                // Once quitting has started, no new lookup is made, so shutdown code gets the
                // stored reference or null.
                if (_instance == null && !_isAppQuitting)
                {
                    _instance = FindObjectOfType<Context>();
                    DontDestroyOnLoad(_instance);
                }

                return _instance;
            }
        }

        private Dictionary<Type, object> _items;

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(this);
            }
            else if (this != _instance)
            {
                // Deactivating first stops the duplicate from running further before Destroy
                // completes.
                gameObject.SetActive(false);
                Destroy(gameObject);
            }

            _items = new Dictionary<Type, object>();
        }

        private void OnApplicationQuit()
        {
            _isAppQuitting = true;
        }

        public bool Has<T>() where T : class
        {
            return _items.ContainsKey(typeof(T));
        }

        public T Get<T>() where T : class
        {
            // Throws KeyNotFoundException if nothing is registered for T; check Has<T> first when
            // registration is uncertain.
            return (T)_items[typeof(T)];
        }

        public void Add<T>(T item) where T : class
        {
            // A second Add for the same type silently replaces the first.
            _items[typeof(T)] = item;
        }

        public void Remove<T>(T item) where T : class
        {
            // Removes only when the stored object is this exact reference, so an object being
            // destroyed cannot unregister a different one that replaced it.
            if (_items.TryGetValue(typeof(T), out var current) && item == current)
            {
                _items.Remove(typeof(T));
            }
        }
        
        public EventAggregatorShell EventShell = new EventAggregatorShell();

        #region NOTIFICATIONS

        bool _notificationStarted, _notificationReceived;
        float _focusPause;
        
        int _returnNotificationIndex
        {
            get => PlayerPrefs.GetInt("ReturnNotificationIndex");
            set => PlayerPrefs.SetInt("ReturnNotificationIndex", value);
        }
        
        void OnApplicationPause()
        {
            if (_notificationStarted)
            {
                return;
            }

            // A pause arriving within 0.01 seconds of the last focus event is ignored.
            if (Math.Abs(_focusPause - Time.time) < .01f)
            {
                return;
            }

            _notificationStarted = true;
            _notificationReceived = false;
        }

        void OnApplicationFocus()
        {
            _notificationStarted = false;
            _focusPause = Time.time;
        }

        #endregion
    }
}
