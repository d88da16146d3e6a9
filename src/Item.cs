/*
 * Models one pooled pickup owned by ItemManager and shared through the Global object. Create
 * resets the slot and sets its look, texts and spawn sound from its ItemType and from player 0's
 * current upgrade levels. Each Update fades the item in, pulses its scale and emits glow
 * particles, while CollideWithPlayers checks every live player and, on contact, applies the effect
 * through GivePlayersPowerup and calls Destroy. Destroy only marks the item dying, after which
 * Update runs MaybeDie until alpha reaches zero and the slot is freed. Several checks compare
 * ItemType values with < and >, so they depend on the enum's order.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Vectorius {
    public class Item : EntityBase {

        /// <summary>
        /// Index of this item's slot in ItemManager.item, set by Create.
        /// </summary>
        public int item_num;
        /// <summary>
        /// Fade level: rises to 1 while the item waits, and after pickup is forced to 1 and run
        /// down to 0 by MaybeDie.
        /// </summary>
        public float alpha;
        public Color color;
        public Vector2 scale;
        public float timer;
        public ItemType type;

        /// <summary>
        /// Texture indices for the item's layers, where -1 marks a layer with nothing to draw:
        /// texture_index for every non-bomb, texture_index3 when no power icon applies.
        /// </summary>
        public int texture_index, texture_index2, texture_index3;

        public string display_string1, display_string2;

        /// <summary>
        /// Update calls left until the next glow particle.
        /// </summary>
        public int glow_delay;

        /// <summary>
        /// dying means picked up and fading out while alive stays true; star_power is set for the
        /// two bomb kinds.
        /// </summary>
        public bool dying, star_power;

        public Item(Global g){
            global = g;
        }

        /// <summary>
        /// Plays the pickup burst and marks the item dying; alive stays true, so the slot stays
        /// taken until MaybeDie ends the fade. bg_fill_flash goes up by 0.2 and is at least 0.2
        /// afterward, so 0.5 becomes 0.7 and -0.1 becomes 0.2.
        /// </summary>
        public void Destroy() {

            global.bg_fill_flash = MathHelper.Max(global.bg_fill_flash + 0.2f, 0.2f);
            global.particle_manager[(int)ParticleType.PT_SPIN1_BG].PushParticles(position, 200.0f, 3.0f);
            global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, 10, 0.03f, 0.1f, 0.03f, 0.05f, 3.5f, 4.5f, color, global.C_white, 2.5f, 3.0f);
            global.particle_manager[(int)ParticleType.PT_GLOW_FG].CreateParticles(position, 100, 4.0f, 10.0f, 0.05f, 0.05f, 0.1f, -0.006f, color, global.C_white);

            dying = true;
        }

        /// <summary>
        /// Runs in place of the normal Update once dying: each call grows scale by 1 + alpha*0.02
        /// (×1.02 at full alpha) and lowers alpha by FRAME_TIME. When alpha reaches 0 the slot is
        /// freed and ItemManager's live count drops; the manager only updates live items, so this
        /// happens once.
        /// </summary>
        public void MaybeDie() {
            scale *= 1.0f + (alpha * 0.02f);
            alpha -= GameTools.FRAME_TIME;

            if (alpha <= 0.0f) {
                alive = false;
                global.item_manager.num_items--;
            }
        }

        /// <summary>
        /// Reinitialises a pool slot; alpha 0 makes the item fade in, and the 0.3 scale lasts only
        /// until the first Update overwrites it.
        /// </summary>
        public void Create(Vector2 pos, int i_num, ItemType it) {
            position = pos;
            size = 45.0f;
            scale.X = scale.Y = 0.3f;
            alpha = 0.0f;
            color = global.C_white;
            timer = 0.0f;
            type = it;
            glow_delay = 5;
            rotation = 0.0f;
            dying = false;

            texture_index = -1;

            // item_names is indexed by the ItemType value, so its order has to follow the enum's.
            display_string1 = global.item_manager.item_names[(int)type];
            display_string2 = "Weapon Upgrade!";

            star_power = false;

            switch (type) {
                case ItemType.IT_SPREAD:
                    color = global.C_blue1;
                    texture_index2 = (int)TextureList.ICON_W_SPREAD;

                    break;
                case ItemType.IT_VULCAN:
                    color = global.C_blue1;
                    texture_index2 = (int)TextureList.ICON_W_VULCAN;

                    break;
                case ItemType.IT_IMPULSE:
                    color = global.C_blue1;
                    texture_index2 = (int)TextureList.ICON_W_IMPULSE;

                    break;
                case ItemType.IT_LANCER:
                    color = global.C_blue1;
                    texture_index2 = (int)TextureList.ICON_W_LANCER;

                    break;
                case ItemType.IT_REFLEX:
                    color = global.C_blue1;
                    texture_index2 = (int)TextureList.ICON_W_REFLEX;

                    break;
                case ItemType.IT_HUNTER:
                    color = global.C_blue1;
                    texture_index2 = (int)TextureList.ICON_W_HUNTER;

                    break;
                case ItemType.IT_CHARGE:
                    color = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
                    texture_index2 = (int)TextureList.ICON_CHARGE;
                    display_string2 = "Faster Charging!";
                    break;
                case ItemType.IT_SPEED:
                    color = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
                    texture_index2 = (int)TextureList.ICON_SPEED;
                    display_string2 = "Quicker Movement!";
                    break;
                case ItemType.IT_ARMOR:
                    color = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
                    texture_index2 = (int)TextureList.ICON_ARMOR;
                    display_string2 = "Upgraded Armor!";
                    break;
                case ItemType.IT_HEAL:
                    color = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
                    texture_index2 = (int)TextureList.ICON_HEAL;
                    display_string2 = "Armor Repair!";
                    break;
                case ItemType.IT_BOMB_VORTEX:
                    texture_index = (int)TextureList.STAR1;
                    texture_index2 = (int)TextureList.STAR3;
                    display_string1 = "VORTEX!";
                    display_string2 = "";
                    color = global.C_blue1;
                    star_power = true;

                    global.audio.PlayCue("star_spawn");
                    break;
                case ItemType.IT_BOMB_SWARM:
                    texture_index = (int)TextureList.STAR1;
                    texture_index2 = (int)TextureList.STAR3;
                    display_string1 = "BURST!";
                    display_string2 = "";
                    color = global.C_blue1;
                    star_power = true;
                    global.audio.PlayCue("star_spawn");

                    break;
            }
            // The kinds before the bombs are the upgrade and heal items; bombs play star_spawn instead.
            if (type < ItemType.IT_BOMB_VORTEX) {
                global.audio.PlayCue("upgrade_spawn");
            }

            // Only types whose value is below the weapon count get a power icon, chosen from
            // player 0's level for that weapon: -1 (not owned) shows POWER1 and the New Weapon
            // text, 0 and 1 show POWER2 and POWER3, and any higher level shows none.
            if ((int)type < (int)WeaponType.WT_NUM_WEAPON_TYPES) {
                switch (global.player_manager.player[0].weapon_upgrade[(int)type]) {
                    case -1:
                        texture_index3 = (int)TextureList.ICON_POWER1;
                        display_string2 = "New Weapon!";
                        break;
                    case 0:
                        texture_index3 = (int)TextureList.ICON_POWER2;
                        break;
                    case 1:
                        texture_index3 = (int)TextureList.ICON_POWER3;
                        break;
                    default:
                        texture_index3 = -1;
                        break;
                }
            }
            else {
                texture_index3 = -1;
            }

            alive = true;

            item_num = i_num;

            // The spawn ring uses the item's colour, so it must come after the type switch sets
            // it.
            global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, 10, 1.0f, 1.3f, -0.03f, -0.015f, -5.0f, -3.5f, color, global.C_white, 0.0f, 0.0f);

        }

        /// <summary>
        /// Once dying, only MaybeDie runs, so the item neither pulses nor glows while fading.
        /// </summary>
        public void Update() {
            if (dying) {
                MaybeDie();
                return;
            }
            if (alpha < 1.0f) {
                alpha = MathHelper.Min(1.0f, alpha + GameTools.FRAME_TIME);
            }
            // The colour is reset every frame: the SPEED to HEAL range gets the blend of the two
            // blues, and every other type gets plain C_blue1.
            if(type < ItemType.IT_SPEED || type > ItemType.IT_HEAL) {
                color = global.C_blue1;
            }
            else {
                color = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
            }

            // The phase advances 0.12 per call and wraps at 2π, so the scale pulses between 0.675
            // and 0.825 about once every 52 calls.
            timer = (timer + 0.12f) % MathHelper.TwoPi;
            scale.X = scale.Y = 0.75f + ((float)System.Math.Sin(timer) * 0.075f);

            glow_delay--;
            // Types after IT_HEAL emit a spin particle every 5 calls and the rest emit a ring
            // every 3; Create's starting delay of 5 holds back the first emission for 5 calls.
            if (glow_delay <= 0) {
                if (type > ItemType.IT_HEAL) {
                    global.particle_manager[(int)ParticleType.PT_SPIN1].CreateParticles(
                        position,
                        1,
                        Vector2.Zero,
                        0.0f,
                        3.0f,
                        0.0f,
                        rotation,
                        0.0f,
                        Vector2.One * 0.1f,
                        Vector2.One * 0.05f,
                        color,
                        global.C_white,
                        2.5f
                    );
                    glow_delay = 5;
                }
                else {
                    global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(
                        position,
                        1,
                        Vector2.Zero,
                        0.0f,
                        3.5f,
                        0.0f,
                        rotation,
                        0.0f,
                        Vector2.One * 0.25f,
                        Vector2.One * 0.0125f,
                        global.C_blue1,
                        global.C_white,
                        2.5f
                        );
                    glow_delay = 3;
                }
            } 
        }

        public void CollideWithPlayers() {
            Vector2 dist = Vector2.Zero;

            for(int i = 0; i < PlayerManager.MAX_PLAYERS; i++) {
                // Dying items are skipped, so a fading item can't be collected twice.
                if(global.player_manager.player[i].alive && !dying) {
                    dist = global.player_manager.player[i].position - position;
                    // The threshold adds the squared sizes instead of squaring their sum: with
                    // this item's 45 and a player size of 20, contact needs a distance under
                    // √(2025 + 400) ≈ 49.2.
                    if (dist.LengthSquared() < ((size * size) + (global.player_manager.player[i].size * global.player_manager.player[i].size))) {
                        GivePlayersPowerup();

                        // Restarting alpha at 1 gives MaybeDie a full fade even if the item was
                        // still fading in; the return keeps later players from triggering it in
                        // the same call.
                        alpha = 1.0f;
                        Destroy();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Every effect goes to player 0, and CopyPlayerUpgrades is called after each one.
        /// </summary>
        public void GivePlayersPowerup() {

            switch (type) {
                case ItemType.IT_VULCAN:
                case ItemType.IT_HUNTER:
                case ItemType.IT_LANCER:
                case ItemType.IT_SPREAD:
                case ItemType.IT_IMPULSE:
                case ItemType.IT_REFLEX:
                    // The tutorial box appears on every weapon pickup until
                    // tutorial_switched_weapons is set.
                    if (!global.tutorial_switched_weapons) {
                        global.ui_manager[(int)UILayer.UIL_BACK].CreateUIElement(
                            global.GetCenter() + (Vector2.UnitY * 260.0f),
                            UIElementType.UI_TUTORIAL_BOX,
                            "SWITCH WEAPONS",
                            "Press LB or RB to switch weapons"
                            );
                    }

                    // Checked before UpgradeWeapon, so it sees levels from before this pickup: -1
                    // means some weapon is still unowned, and the weapon list is then opened for
                    // player 1 and, in a two-player game, player 2.
                    if (global.item_manager.FindLowestWeapon() == -1) {
                        //Activate for player 1.
                        global.ui_manager[(int)UILayer.UIL_BACK].ActivateMyWeaponList(0);

                        //If there are two players, activate for player 2.
                        if(global.player_manager.num_players > 1) {
                            global.ui_manager[(int)UILayer.UIL_BACK].ActivateMyWeaponList(1);
                        }
                    }

                    // Casts the item type straight to WeaponType, so the weapon items must share
                    // their values with the weapon types.
                    global.player_manager.player[0].UpgradeWeapon((WeaponType)type);
                    switch (type) {
                        case ItemType.IT_SPREAD:
                            global.audio.PlayCue("pu_spread");
                            break;
                        case ItemType.IT_VULCAN:
                            global.audio.PlayCue("pu_vulcan");
                            break;
                        case ItemType.IT_IMPULSE:
                            global.audio.PlayCue("pu_impulse");
                            break;
                        case ItemType.IT_LANCER:
                            global.audio.PlayCue("pu_lancer");
                            break;
                        case ItemType.IT_REFLEX:
                            global.audio.PlayCue("pu_reflex");
                            break;
                        case ItemType.IT_HUNTER:
                            global.audio.PlayCue("pu_hunter");
                            break;
                    }
                    break;
                case ItemType.IT_CHARGE:
                    global.player_manager.player[0].UpgradeCharge();
                    global.audio.PlayCue("pu_charge");
                    break;
                case ItemType.IT_SPEED:
                    global.player_manager.player[0].UpgradeSpeed();
                    global.audio.PlayCue("pu_speed");
                    break;
                case ItemType.IT_ARMOR:
                    global.player_manager.player[0].UpgradeArmor();
                    global.audio.PlayCue("pu_armor");
                    break;
                case ItemType.IT_HEAL:
                    global.player_manager.player[0].Heal();
                    global.audio.PlayCue("upgrade_activate");
                    break;
                case ItemType.IT_BOMB_VORTEX:
                    // Both bomb kinds reset the star bonus and clear star_powered; the first
                    // SpawnBomb argument is true for vortex and false for swarm.
                    global.ResetStarBonus();
                    global.player_manager.player[0].SpawnBomb(true, position);
                    global.audio.PlayCue("star_activate");
                    global.star_powered = false;
                    break;
                case ItemType.IT_BOMB_SWARM:
                    global.ResetStarBonus();
                    global.player_manager.player[0].SpawnBomb(false, position);
                    global.audio.PlayCue("star_activate");
                    global.star_powered = false;
                    break;
            }
            global.player_manager.CopyPlayerUpgrades();
        }
    }
}
