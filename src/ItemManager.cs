/*
 * Keeps a fixed pool of Item objects that are all allocated up front and reused by slot, and
 * tracks how many are live and which dead slot to fill next. CreateItem fills that slot and
 * FindNextItem finds the following one, while items free their own slot by clearing alive and
 * decrementing num_items. SpawnUpgrade picks a drop by comparing player 0's levels plus the count
 * of matching live items, so pickups still on the field count as owned. SpawnBomb drops swarm and
 * vortex bombs in turn, away from players.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Vectorius {
    public class ItemManager {

        /// <summary>
        /// Size of the item pool; the constructor allocates every slot from it.
        /// </summary>
        public static int MAX_ITEMS = 20;

        /// <summary>
        /// Live item count, decremented by Item.MaybeDie when a slot is freed.
        /// </summary>
        public int num_items = 0;
        /// <summary>
        /// Slot that CreateItem fills next; FindNextItem keeps it pointing at a dead slot.
        /// </summary>
        public int next_item = 0;
        public Item[] item;

        public Global global;

        /// <summary>
        /// Kind of bomb SpawnBomb makes next: -1 before the first, then 0 for swarm and 1 for
        /// vortex.
        /// </summary>
        public int next_bomb = -1;
        /// <summary>
        /// Minimum distance from the closest player for a bomb; lowered during retries and reset
        /// afterward.
        /// </summary>
        public float tolerance = 200.0f;

        public string[] item_names = { "VULCAN", "HUNTER", "LANCER", "SPREAD", "IMPULSE", "REFLEX", "SPEED", "CHARGE", "ARMOR", "HEAL", "VORTEX", "SWARM", "" };

        public ItemManager(Global g) {
            global = g;
            item = new Item[MAX_ITEMS];
            for (int i = 0; i < MAX_ITEMS; i++) {
                item[i] = new Item(g);
            }
        }

        public void DestroyAll() {
            for (int i = 0; i < MAX_ITEMS; i++) {
                item[i].alive = false;
            }
            num_items = 0;
        }

        /// <summary>
        /// Returns the slot index used, or -1 once num_items reaches MAX_ITEMS - 1, so with a pool
        /// of 20 at most 19 items are live through this path.
        /// </summary>
        public int CreateItem(Vector2 pos, ItemType pt) {
            if (num_items < MAX_ITEMS - 1) {
                item[next_item].Create(pos, next_item, pt);
                num_items++;

                int item_num = next_item;

                FindNextItem();

                return item_num;
            }

            return -1;
        }

        /// <summary>
        /// Picks the lowest-indexed dead slot; items still fading after pickup stay alive and are
        /// passed over.
        /// </summary>
        public void FindNextItem() {
            if (num_items < MAX_ITEMS) {
                for (int i = 0; i < MAX_ITEMS; i++) {
                    if (!item[i].alive) {
                        next_item = i;
                        break;
                    }
                }
            }
            else {
                next_item = -1;
            }
        }

        /// <summary>
        /// Returns a unit vector toward the nearest live item closer than 1000 units, or
        /// Vector2.Zero if there is none; distances are compared squared, hence the 1000 * 1000
        /// limit.
        /// </summary>
        public Vector2 FindClosestItemVec(Vector2 pos) {
            Vector2 closest_delta = Vector2.Zero;
            Vector2 current_delta = Vector2.Zero;

            float last_distance = 1000.0f * 1000.0f;
            float current_distance;
            
            for(int i = 0; i < MAX_ITEMS; i++) {
                if(item[i].alive) {
                    current_delta = item[i].position - pos;
                    current_distance = current_delta.LengthSquared();
                    if(current_distance < last_distance) {
                        last_distance = current_distance;
                        closest_delta = current_delta;
                    }
                }
            }
            //Check how close we got since we are operating in distance squared.
            if(last_distance < 1000.0f * 1000.0f) {
                closest_delta.Normalize();
            }
            return closest_delta;
        }

        /// <summary>
        /// All items are updated before any collision check, so items that finish fading this frame
        /// are already dead when collisions run.
        /// </summary>
        public void Update() {
            for (int i = 0; i < MAX_ITEMS; i++) {
                if (item[i].alive) {
                    item[i].Update();
                }
            }
            for (int i = 0; i < MAX_ITEMS; i++) {
                if (item[i].alive) {
                    item[i].CollideWithPlayers();
                }
            }
        }

        /// <summary>
        /// Picks a random point and, if it lies within tolerance of the closest player, retries
        /// with a tolerance 20 lower; after ten misses the tolerance is 0 and any point passes, so
        /// there are at most eleven tries. next_bomb then picks the kind: a random start, then
        /// swarm and vortex in turn.
        /// </summary>
        public void SpawnBomb() {
            Vector2 pos = Vector2.Zero;

            pos.Y = global.RandomRange(96, 624);
            pos.X = global.RandomRange(124, 1156);

            if ((pos - global.ClosestPlayerPosition(pos)).Length() < tolerance) {
                tolerance -= 20.0f;
                SpawnBomb();
            }
            else {
                if (next_bomb == -1) {
                    if (global.RandomBool()) {
                        next_bomb = 0;
                    }
                    else {
                        next_bomb = 1;
                    }
                }

                if (next_bomb == 0) {

                    next_bomb = 1;
                    CreateItem(pos, ItemType.IT_BOMB_SWARM);

                }
                else {
                    next_bomb = 0;
                    CreateItem(pos, ItemType.IT_BOMB_VORTEX);
                }
            }
            // Reset after every attempt, nested ones included, so the next spawn starts again at
            // 200.
            tolerance = 200.0f;
        }

        public void SpawnUpgrade(Vector2 pos) {

            int lowest_value = FindLowestUpgrade();

            // A heal drops when every tracked level plus its pending items is 2 or more, or
            // whenever global.challenge is 0 or above.
            if(lowest_value >= 2 || global.challenge >= 0) {
                CreateItem(pos, ItemType.IT_HEAL);
                return;
            }

            // While some weapon is unowned, weapons unlock in a fixed order (Hunter, Lancer,
            // Spread, Impulse, Reflex), skipping any already owned or lying on the field; if none
            // of those qualify, a heal drops.
            if(lowest_value == -1) {
                //Choose one of the 6 weapons based on progression.
                //First we want all 6 weapons unlocked.
                if (global.player_manager.player[0].weapon_upgrade[(int)ItemType.IT_HUNTER] + CurrentPowerups(ItemType.IT_HUNTER) == -1) {
                    CreateItem(pos, ItemType.IT_HUNTER);
                    return;
                }
                if (global.player_manager.player[0].weapon_upgrade[(int)ItemType.IT_LANCER] + CurrentPowerups(ItemType.IT_LANCER) == -1) {
                    CreateItem(pos, ItemType.IT_LANCER);
                    return;
                }
                if (global.player_manager.player[0].weapon_upgrade[(int)ItemType.IT_SPREAD] + CurrentPowerups(ItemType.IT_SPREAD) == -1) {
                    CreateItem(pos, ItemType.IT_SPREAD);
                    return;
                }
                if (global.player_manager.player[0].weapon_upgrade[(int)ItemType.IT_IMPULSE] + CurrentPowerups(ItemType.IT_IMPULSE) == -1) {
                    CreateItem(pos, ItemType.IT_IMPULSE);
                    return;
                }
                if (global.player_manager.player[0].weapon_upgrade[(int)ItemType.IT_REFLEX] + CurrentPowerups(ItemType.IT_REFLEX) == -1) {
                    CreateItem(pos, ItemType.IT_REFLEX);
                }
                else {
                    CreateItem(pos, ItemType.IT_HEAL);
                }
                return;
            }

            // Otherwise every weapon, speed, charge and armor entry whose level plus pending items
            // equals the lowest value becomes a candidate, and one is chosen at random.
            ItemType chosen_item = ItemType.IT_SPREAD;
            int num_valid_items = 0;
            int[] valid_items = { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

            for(int i = 0; i <= (int)ItemType.IT_REFLEX; i++) {
                if (global.player_manager.player[0].weapon_upgrade[i]
                    + CurrentPowerups((ItemType)i) == lowest_value) {
                    valid_items[num_valid_items] = i;
                    num_valid_items++;
                }

            }

            //Speed
            if (global.player_manager.player[0].speed_upgrade
                + CurrentPowerups(ItemType.IT_SPEED) == lowest_value) {
                valid_items[num_valid_items] = (int)ItemType.IT_SPEED;
                num_valid_items++;
            }

            //Charge
            if (global.player_manager.player[0].charge_upgrade
                + CurrentPowerups(ItemType.IT_CHARGE) == lowest_value) {
                valid_items[num_valid_items] = (int)ItemType.IT_CHARGE;
                num_valid_items++;
            }

            //Armor
            if (global.player_manager.player[0].armor_upgrade
                + CurrentPowerups(ItemType.IT_ARMOR) == lowest_value) {
                valid_items[num_valid_items] = (int)ItemType.IT_ARMOR;
                num_valid_items++;
            }

            //Choose a number from 0 to the last valid the number minus 1.
            //This index represents the chosen choice.
            int index_of_chosen_item
                = valid_items[global.RandomByteRange(
                    0,
                    (byte)num_valid_items
                )];

            chosen_item = (ItemType)index_of_chosen_item;

            CreateItem(pos, chosen_item);
        }

        /// <summary>
        /// Starts at 2 and, for each entry whose stored level is below the current lowest, replaces
        /// it with that level plus its pending items. Trace: with a first weapon at level 0, the
        /// rest at 1 and nothing pending, the first entry gives 0, no later entry is below it, and
        /// 0 is returned.
        /// </summary>
        public int FindLowestUpgrade() {

            //Track the lowest number, but exclude max upgrades.
            int lowest_upgrade = 2;

            //Looop through the enum tracking all weapon upgrades and their powerups.
            for (int i = 0; i <= (int)ItemType.IT_REFLEX; i++) {
                if(global.player_manager.player[0].weapon_upgrade[i]
                    < lowest_upgrade) {
                    lowest_upgrade
                        = global.player_manager.player[0].weapon_upgrade[i]
                        + CurrentPowerups((ItemType)i);
                }
            }

            //Speed
            if(global.player_manager.player[0].speed_upgrade
                < lowest_upgrade) {
                lowest_upgrade
                    = global.player_manager.player[0].speed_upgrade
                    + CurrentPowerups(ItemType.IT_SPEED);
            }

            //Charge
            if(global.player_manager.player[0].charge_upgrade
                < lowest_upgrade) {
                lowest_upgrade
                    = global.player_manager.player[0].charge_upgrade
                    + CurrentPowerups(ItemType.IT_CHARGE);
            }

            //Armor
            if(global.player_manager.player[0].armor_upgrade
                < lowest_upgrade) {
                lowest_upgrade
                    = global.player_manager.player[0].armor_upgrade
                    + CurrentPowerups(ItemType.IT_ARMOR);
            }

            return lowest_upgrade;
        }

        /// <summary>
        /// Lowest raw weapon level, capped at 2; pending items aren't counted, so -1 means some
        /// weapon is not yet owned.
        /// </summary>
        public int FindLowestWeapon() {

            //Track the lowest number, but exclude max upgrades.
            int lowest_upgrade = 2;

            //Looop through the enum tracking all weapon upgrades.
            for (int i = 0; i <= (int)ItemType.IT_REFLEX; i++) {
                if (global.player_manager.player[0].weapon_upgrade[i]
                    < lowest_upgrade) {
                    lowest_upgrade
                        = global.player_manager.player[0].weapon_upgrade[i];
                }
            }
            return lowest_upgrade;
        }

        /// <summary>
        /// Counts live items of this type, including ones still fading after pickup, since they
        /// stay alive until MaybeDie clears it.
        /// </summary>
        public int CurrentPowerups(ItemType it) {
            int current_powerups = 0;
            for(int i = 0; i < MAX_ITEMS; i++) {
                if (item[i].alive && item[i].type == it) {
                    current_powerups++;
                }

            }
            return current_powerups;
        }

    }
}
