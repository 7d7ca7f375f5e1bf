/*
 * Maps the player's current level to one of five worlds and dresses the background to match.
 * WorldUtils.ActualWorld returns the world number. Background.Start repeats the same level
 * thresholds to pick the backdrop sprite and turn on a particle pack, so the two must be changed
 * together.
 */
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class WorldUtils
    {
        /// <summary>
        /// Levels up to 12 are world 1, 13–24 world 2, 25–37 world 3, 38–49 world 4, and anything
        /// higher world 5. Level 30, for example, gives 3.
        /// </summary>
        public static int ActualWorld
        {
            get
            {
                int currLevel = Player.I.CurrentLevel;

                if (currLevel <= 12)
                {
                    return 1;
                }

                if (currLevel <= 24)
                {
                    return 2;
                }
                
                if (currLevel <= 37)
                {
                    return 3;
                }
                
                if (currLevel <= 49)
                {
                    return 4;
                }

                return 5;
            }
        }
    }


    public class Background : MonoBehaviour
    {
		public tk2dSpriteCollectionData backAtlas;

        public tk2dBaseSprite backSprite;

        public GameObject m_ParticlesPack01;
        public GameObject m_ParticlesPack02;
        public GameObject m_ParticlesPack03;
        public GameObject m_ParticlesPack04;

        /// <summary>
        /// Runs once on scene start. Each branch sets sprite bg_world_N from backAtlas and
        /// activates its particle pack only if that pack is assigned.
        /// </summary>
        private void Start()
        {
			if (Player.I.CurrentLevel <= 12)
			{
				backSprite.SetSprite(backAtlas, "bg_world_1");

                if (m_ParticlesPack01 != null)
                {
                    m_ParticlesPack01.SetActive(true);
                }
			}
			else
				if (Player.I.CurrentLevel <= 24)
				{
					backSprite.SetSprite(backAtlas, "bg_world_2");

                    if (m_ParticlesPack02 != null)
                    {
                        m_ParticlesPack02.SetActive(true);
                    }
				}
				else
					if (Player.I.CurrentLevel <= 37)
					{
						backSprite.SetSprite(backAtlas, "bg_world_3");

                        if (m_ParticlesPack03 != null)
                        {
                            m_ParticlesPack03.SetActive(true);
                        }
					}
					else
						if (Player.I.CurrentLevel <= 49)
						{
							backSprite.SetSprite(backAtlas, "bg_world_4");

                            if (m_ParticlesPack04 != null)
                            {
                                m_ParticlesPack04.SetActive(true);
                            }
						}
						else
						{
							// Levels above 49 use the world 5 backdrop but activate the first
							// particle pack, as there is no fifth pack field.
							backSprite.SetSprite(backAtlas, "bg_world_5");

                            if (m_ParticlesPack01 != null)
                            {
                                m_ParticlesPack01.SetActive(true);
                            }
						}

        }
    }

}
