/*
 * An altar production building. additionalInfo_1 chooses whether it starts broken (0) or restored
 * (1), and production is allowed only once it is restored. The digits of additionalInfo_2 set the
 * bounds of a random production delay and a list of resources that are produced in turn. Restore
 * switches a broken altar to its normal sprite and restarts the resource cycle from the first
 * resource.
 */
using System;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine {
    public class Altar : ProductionBuilding {
        
        [HideInInspector]
        public bool isRestored;

        private int minProductionDelay;
        private int maxProductionDelay;
        private ResourceType[] productionResources;
        private const string DEFAULT_CONFIG_STR = "11215213";
        int currentResourceIndex;

        public override void Init(ObjectType objType) {
            base.Init(objType);
            
            ParseAdditionalInfo2();
            if (additionalInfo_1 == 0) {
                // Values other than 0 or 1 leave the sprite chosen by the base Init, and the altar
                // stays unrestored.
                spriteObject.SetSprite(objectsAtlas, "altar_broken");
            }
            else if (additionalInfo_1 == 1) {
                spriteObject.SetSprite(objectsAtlas, "altar_normal");
            }
            
            // The collider is rebuilt so that it matches the sprite just set.
            spriteObject.ForceCreateCollider();
            if (additionalInfo_1 == 1) {
                Restored();
            }
        }

        private void ParseAdditionalInfo2() {
            var str = additionalInfo_2.ToString();
            // Digit layout: index 0 is skipped, indices 1–2 give the minimum delay, 3–4 the
            // maximum, and every later digit one resource. For example, 1050702 gives a minimum of
            // 5, a maximum of 7, and resources Food then Stone. Fewer than six digits fall back to
            // the default string.
            if (str.Length < 6) {
                str = DEFAULT_CONFIG_STR;
            }
            // parse time
            minProductionDelay = int.Parse(str[1] + str[2].ToString());
            maxProductionDelay = int.Parse(str[3] + str[4].ToString());

            // Six digits give exactly one resource. Digits 4–9 map to Food, as does 0.
            productionResources = new ResourceType[str.Length - 5];
            for (var i = 5; i < str.Length; ++i) {
                ResourceType resType;
                switch(int.Parse(str[i].ToString())) {
                    case 0:
                        resType = ResourceType.Res_Food;
                        break;
                    case 1:
                        resType = ResourceType.Res_Gem;
                        break;
                    case 2:
                        resType = ResourceType.Res_Stone;
                        break;
                    case 3:
                        resType = ResourceType.Res_Wood;
                        break;
                    default:
                        resType = ResourceType.Res_Food;
                        break;
                }
                productionResources[i-5] = resType;
            }
        }

        private void Restored() {
            isRestored = true;
            currentResourceIndex = 0;
        }

        public void Restore() {
            spriteObject.SetSprite(objectsAtlas, "altar_normal");
            spriteObject.ForceCreateCollider();
            Restored();
        }

        protected override int GetProductionTime() {
            // The integer Random.Range excludes its upper bound, so the +1 lets the maximum itself
            // be chosen.
            return UnityEngine.Random.Range(minProductionDelay, maxProductionDelay + 1);
        }

        protected override ObjectType GetResType() {
            var name = productionResources[currentResourceIndex];
            ++currentResourceIndex;
            // Cycles round-robin: with three resources, the index runs 0, 1, 2, 0, and so on.
            currentResourceIndex %= productionResources.Length;
            // Each ResourceType member must have an ObjectType member of the same name; otherwise
            // Enum.Parse throws.
            return (TimeManagerEngine.ObjectType)Enum.Parse(typeof(TimeManagerEngine.ObjectType), name.ToString());
        }

        protected override bool ShouldProduce() {
            return base.ShouldProduce() && isRestored;
        }

        protected override AudioClipId GetAudioClipId() {
            return AudioClipId.sound_altar;
        }
    }
}
