/*
 * Keeps a fixed pool of 100 UIElement objects, all built in the constructor, and hands out slot
 * numbers as elements are created. Each CreateUIElement overload fills the slot at next_element,
 * passing along the index set by Initialize, and then FindNextElement searches for the next free
 * slot. Update and Draw reach only elements that are both alive and active. The destroy methods
 * ask elements to fade out and do not free slots themselves.
 */
using Microsoft.Xna.Framework;
//XNA3.1

namespace Vectorius
{
	public class UIManager
	{
        public const int MAX_ELEMENTS = 100;

        /// <summary>
        /// Counts successful creations; the create methods refuse once it reaches MAX_ELEMENTS.
        /// </summary>
        public int num_elements;
        public int next_element;
        public int index;

        public UIElement[] ui_element;

        Global global;

        /// <summary>
        /// Building a manager also sets global.stats_seconds_played to zero.
        /// </summary>
        public UIManager(Global g)
        {
            global = g;
            ui_element = new UIElement[MAX_ELEMENTS];

            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                ui_element[i] = new UIElement(global);
            }

            global.stats_seconds_played = 0f;
		}

        /// <summary>
        /// index is passed to every element this manager creates after the call.
        /// </summary>
        public void Initialize(int i)
        {
            index = i;
        }

        /// <summary>
        /// Returns the slot used, or -1 once num_elements has reached MAX_ELEMENTS.
        /// </summary>
        public int CreateUIElement(Vector2 pos, UIElementType ut)
        {
            if (num_elements < MAX_ELEMENTS)
            {
                ui_element[next_element].Create(pos, next_element, ut, index);
                num_elements++;
                int return_i = next_element;
                // The slot number is saved before this call because FindNextElement moves
                // next_element.
                FindNextElement();
                return return_i;
            }
            return -1;
        }

        public int CreateUIElement(Vector2 pos, UIElementType ut, string s)
        {
            if (num_elements < MAX_ELEMENTS)
            {
                ui_element[next_element].Create(pos, next_element, ut, s, index);
                num_elements++;
                int return_i = next_element;
                FindNextElement();
                return return_i;
            }
            return -1;
        }

        public int CreateUIElement(Vector2 pos, UIElementType ut, string s1, string s2)
        {
            if (num_elements < MAX_ELEMENTS)
            {
                ui_element[next_element].Create(pos, next_element, ut, s1, s2, index);
                num_elements++;
                int return_i = next_element;
                FindNextElement();
                return return_i;
            }
            return -1;
        }

        /// <summary>
        /// Picks the lowest-numbered dead slot; once num_elements has reached MAX_ELEMENTS it sets
        /// -1 instead.
        /// </summary>
        public void FindNextElement()
        {
            if (num_elements < MAX_ELEMENTS)
            {
                for (int i = 0; i < MAX_ELEMENTS; i++)
                {
                    if (ui_element[i].alive == false)
                    {
                        next_element = i;
                        break;
                    }
                }
            }
            else
            {
                next_element = -1;
            }
        }

        public void Update()
        {
            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                if (ui_element[i].alive == true && ui_element[i].active == true)
                {
                    ui_element[i].Update();
                }
            }
        }

        public void Draw()
        {
            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                if (ui_element[i].alive == true && ui_element[i].active == true)
                {
                    ui_element[i].Draw();
                }
            }
        }

        /// <summary>
        /// Resets every element of the type, whether alive or not.
        /// </summary>
        public void Reset(UIElementType ut)
        {
            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                if (ui_element[i].type == ut)
                {
                    ui_element[i].Reset();
                }
            }
        }

        /// <summary>
        /// Only starts the fade; the slot is not freed here.
        /// </summary>
        public void Destroy(int n)
        {
            if (ui_element[n].alive == true)
            {
                ui_element[n].FadeAndDie();
            }
        }

        public void DestroyAll()
        {
            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                if (ui_element[i].alive == true)
                {
                    Destroy(i);
                }
            }
        }

        public void DestroyType(UIElementType ut)
        {
            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                if (ui_element[i].type == ut && ui_element[i].alive)
                {
                    ui_element[i].FadeAndDie();
                }
            }
        }

        /// <summary>
        /// An element that is already fading out does not count.
        /// </summary>
        public bool TypeExists(UIElementType ut)
        {
            for (int i = 0; i < MAX_ELEMENTS; i++)
            {
                if (ui_element[i].type == ut && ui_element[i].alive && !ui_element[i].fade_die)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless player n is alive; weapon lists are matched by player_index without
        /// checking whether the element is alive.
        /// </summary>
        public void ActivateMyWeaponList(int n)
        {
            if (global.player_manager.player[n].alive == true)
            {
                for (int i = 0; i < MAX_ELEMENTS; i++)
                {
                    if (ui_element[i].type == UIElementType.UI_WEAPON_LIST)
                    {
                        if (ui_element[i].player_index == n)
                        {
                            ui_element[i].ActivateWeaponList();
                        }
                    }
                }
            }
        }
	}
}
