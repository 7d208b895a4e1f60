/*
 * Holds every avatar's price (from DataManager's AvatarPrices table) with its picture, keyed by
 * the avatar's index. The pictures are set on this component in the scene.
 */
using System.Collections.Generic;
using Assets.Script.Services;
using Script.Base;
using Script.Data;
using UnityEngine;

namespace Script.Services
{
    public class AvatarDataManager : Manager<AvatarDataManager>, IAvatarDataProvider
    {
        [SerializeField] private Sprite[] _avatarSprites;

        private Dictionary<int, AvatarData> _avatarDatas;

        // Built on first use, once DataManager has loaded the tables.
        public IDictionary<int, AvatarData> AvatarDatas
        {
            get
            {
                if (_avatarDatas == null)
                {
                    _avatarDatas = new Dictionary<int, AvatarData>();
                    foreach (var cost in DataManager.Data.AvatarPrices.CostList)
                    {
                        _avatarDatas[cost.SkinID] = new AvatarData {Cost = cost, Sprite = GetSprite(cost.SkinID)};
                    }
                }

                return _avatarDatas;
            }
        }

        public Sprite GetSprite(int index)
        {
            return _avatarSprites[index];
        }
    }
}
