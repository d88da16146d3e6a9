#!/usr/bin/env python3
"""Generator of blank placeholder audio: the game's XACT audio is missing.

Writes Vectorius.xgs (AudioEngine settings), Vectorius.xwb (WaveBank) and
Vectorius.xsb (SoundBank) next to this script, in the binary layouts that
MonoGame's XACT readers (MonoGame.Framework/Audio/Xact) parse. Every cue the
game plays or gets points at one shared wave of 0.1 s of 16-bit PCM silence.
The music cues and the loop cues loop forever; the other cues play once.
No RPC curves or DSP effects: the global variables exist (so SetGlobalVariable
works) but drive nothing. CRCs and timestamps are left zero (MonoGame does not
check them). Standard library only; run: python3 make_xact.py
"""
import os
import struct

BANK_NAME = "Vectorius"

# Categories: (name, parent index or None, visibility flags: 1 = background music, 2 = public).
CATEGORIES = [
    ("Global", None, 2),
    ("Default", 0, 2),
    ("Music", 0, 3),
    ("Looping", 0, 2),  # AudioManager.StopAllLoopingSounds stops this one
]
CAT_DEFAULT, CAT_MUSIC, CAT_LOOPING = 1, 2, 3

# Variables: (name, flags, initial, min, max). Flags: 1 public, 2 read-only,
# 4 per-cue (otherwise global), 8 reserved.
VARIABLES = [
    # Set by AudioManager.
    ("BossDying", 1, 0.0, 0.0, 100.0),
    ("Charge 1", 1, 0.0, 0.0, 100.0),
    ("Charge 2", 1, 0.0, 0.0, 100.0),
    ("Vortex Loop", 1, 0.0, 0.0, 100.0),
    ("Swarm Loop", 1, 0.0, 0.0, 100.0),
    ("MusicFilter", 1, 100.0, 0.0, 100.0),
    ("MusicPitch", 1, 0.0, -12.0, 12.0),
    ("MusicVolume", 1, 100.0, 0.0, 100.0),
    # XACT's standard variables (Cue.Apply3D looks up Distance and OrientationAngle).
    ("SpeedOfSound", 9, 343.5, 0.0, 1000000.0),
    ("ReleaseTime", 15, 0.0, 0.0, 15000.0),
    ("AttackTime", 15, 0.0, 0.0, 15000.0),
    ("NumCueInstances", 15, 0.0, 0.0, 1024.0),
    ("Distance", 13, 0.0, 0.0, 3.4028235e38),
    ("DopplerPitchScalar", 13, 1.0, 0.0, 4.0),
    ("OrientationAngle", 13, 0.0, -180.0, 180.0),
]

# Every cue name the game passes to PlayCue, GetCue or PlayMusic (all literal strings).
MUSIC_CUES = ["music_menu", "music_game1", "music_game2", "music_game3", "music_finished"]
LOOP_CUES = ["star_vortex", "star_burst", "charge_up1", "charge_up2"]
SFX_CUES = [
    "ui_move", "ui_select", "ui_back", "wave_start", "wave_complete", "joyjoy_hit",
    "player_spawn", "player_death", "player_damage", "player_heal", "player_switch",
    "charge_fire1", "charge_fire2",
    "fire_spread", "fire_spread2", "fire_spread3", "fire_hunter", "fire_hunter2", "fire_hunter3",
    "fire_impulse", "fire_impulse2", "fire_impulse3", "fire_lancer", "fire_lancer2", "fire_lancer3",
    "fire_vulcan", "fire_vulcan2", "fire_vulcan3", "fire_reflex", "fire_reflex2", "fire_reflex3",
    "proj_hit", "star_spawn", "star_activate", "upgrade_spawn", "upgrade_activate",
    "pu_spread", "pu_vulcan", "pu_impulse", "pu_lancer", "pu_reflex", "pu_hunter",
    "pu_charge", "pu_speed", "pu_armor",
    "enemy_spawn", "enemy_micro_spawn", "enemy_destroy1", "enemy_destroy2", "enemy_destroy3",
    "enemy_destroy4", "enemy_destroy5", "enemy_destroy6",
    "enemy_coward", "enemy_coward2", "enemy_tank", "enemy_tank2", "enemy_hulk", "enemy_hulk2",
    "enemy_blaster", "enemy_blaster2", "enemy_boss1_slow", "enemy_boss1_fast",
    "enemy_boss2_fire", "enemy_boss2_warp", "enemy_boss3_burst", "enemy_b3sat",
    "boss_spawn", "boss_dying", "boss_explode",
]

SAMPLE_RATE = 22050
SAMPLES = SAMPLE_RATE // 10  # 0.1 s
VOLUME_0DB = 0xB4  # XACT volume byte for 0 dB
LOOP_FOREVER = 255


def u8(v): return struct.pack("<B", v)
def u16(v): return struct.pack("<H", v)
def u32(v): return struct.pack("<I", v)
def f32(v): return struct.pack("<f", v)


def names_blob(names):
    return b"".join(n.encode("ascii") + b"\0" for n in names)


def make_xgs():
    """AudioEngine settings: magic XGSF, format 42."""
    header_len = 4 + 2 + 2 + 2 + 4 + 4 + 1 + 7 * 2 + 11 * 4
    cats = b"".join(
        u8(0xFF) + u16(0) + u16(0) + u8(0)           # no instance limit, no fades
        + u16(0xFFFF if parent is None else parent)   # parent category
        + u8(VOLUME_0DB) + u8(vis)
        for _, parent, vis in CATEGORIES)
    vars_ = b"".join(u8(fl) + f32(init) + f32(lo) + f32(hi) for _, fl, init, lo, hi in VARIABLES)
    cat_names = names_blob(n for n, _, _ in CATEGORIES)
    var_names = names_blob(v[0] for v in VARIABLES)

    cats_off = header_len
    vars_off = cats_off + len(cats)
    cat_names_off = vars_off + len(vars_)
    var_names_off = cat_names_off + len(cat_names)

    header = (b"XGSF" + u16(0) + u16(42) + u16(0) + u32(0) + u32(0) + u8(3)
              + u16(len(CATEGORIES)) + u16(len(VARIABLES)) + u16(0x16) + u16(0x16)
              + u16(0) + u16(0) + u16(0)             # no RPC curves, DSP presets, DSP params
              + u32(cats_off) + u32(vars_off)
              + u32(0) + u32(0) + u32(0) + u32(0)    # name index tables (unused by MonoGame)
              + u32(cat_names_off) + u32(var_names_off)
              + u32(0) + u32(0) + u32(0))            # RPC, DSP preset, DSP parameter offsets
    assert len(header) == header_len
    return header + cats + vars_ + cat_names + var_names


def make_xwb():
    """In-memory wave bank, format 46: one wave of PCM silence."""
    data = bytes(SAMPLES * 2)
    channels, block_align, bits16 = 1, 2, 1
    fmt = 0 | (channels << 2) | (SAMPLE_RATE << 5) | (block_align << 23) | (bits16 << 31)

    header_len = 4 + 4 + 4 + 5 * 8
    bank = (u32(0) + u32(1) + BANK_NAME.encode("ascii").ljust(64, b"\0")
            + u32(24) + u32(64) + u32(4) + u32(0) + u32(0) + u32(0))
    entry = u32(SAMPLES << 4) + u32(fmt) + u32(0) + u32(len(data)) + u32(0) + u32(0)

    bank_off = header_len
    meta_off = bank_off + len(bank)
    end_meta = meta_off + len(entry)
    data_off = (end_meta + 3) & ~3
    segments = [(bank_off, len(bank)), (meta_off, len(entry)),
                (end_meta, 0), (end_meta, 0),   # no seek tables, no entry names
                (data_off, len(data))]
    header = b"WBND" + u32(46) + u32(44) + b"".join(u32(o) + u32(n) for o, n in segments)
    assert len(header) == header_len
    return header + bank + entry + bytes(data_off - end_meta) + data


def make_xsb():
    """Sound bank, format 43: every cue is a simple cue pointing at one of three sounds."""
    cues = [(n, "music") for n in MUSIC_CUES] + [(n, "loop") for n in LOOP_CUES] \
        + [(n, "sfx") for n in SFX_CUES]
    assert len({n for n, _ in cues}) == len(cues)

    header_len = 4 + 2 + 2 + 2 + 4 + 4 + 1 + 2 + 2 + 2 + 2 + 1 + 2 + 2 + 2 + 10 * 4 + 64
    wb_names_off = header_len
    wb_names = BANK_NAME.encode("ascii").ljust(64, b"\0")

    # One clip event list shared by both looping sounds: play wave 0 of bank 0, loop forever.
    events_off = wb_names_off + len(wb_names)
    events = (u8(1) + u32(1) + u16(0)                   # 1 event: id 1 (PlayWave) at time 0
              + u8(0) + u8(0) + u16(0) + u8(0) + u8(LOOP_FOREVER) + u16(0) + u16(0))

    def sound_common(flags, category):
        return u8(flags) + u16(category) + u8(VOLUME_0DB) + u16(0) + u8(0) + u16(0)

    sounds_off = events_off + len(events)
    sfx = sound_common(0x00, CAT_DEFAULT) + u16(0) + u8(0)          # simple: track 0, bank 0

    def looping(category):
        return (sound_common(0x01, category) + u8(1)                  # complex, 1 clip
                + u8(VOLUME_0DB) + u32(events_off) + u16(0) + u16(0))

    offsets = {"sfx": sounds_off}
    offsets["music"] = offsets["sfx"] + len(sfx)
    music = looping(CAT_MUSIC)
    offsets["loop"] = offsets["music"] + len(music)
    loop = looping(CAT_LOOPING)
    sounds = sfx + music + loop

    simple_off = sounds_off + len(sounds)
    simple = b"".join(u8(0x04) + u32(offsets[kind]) for _, kind in cues)
    names_off = simple_off + len(simple)
    names = names_blob(n for n, _ in cues)

    none = 0xFFFFFFFF
    header = (b"SDBK" + u16(0) + u16(43) + u16(0) + u32(0) + u32(0) + u8(1)
              + u16(len(cues)) + u16(0) + u16(0) + u16(len(cues))
              + u8(1) + u16(3) + u16(len(names)) + u16(0)
              + u32(simple_off) + u32(none) + u32(names_off) + u32(none)
              + u32(none) + u32(none) + u32(wb_names_off)
              + u32(none) + u32(none) + u32(sounds_off)      # no cue name hash tables
              + BANK_NAME.encode("ascii").ljust(64, b"\0"))
    assert len(header) == header_len
    return header + wb_names + events + sounds + simple + names


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    for ext, make in (("xgs", make_xgs), ("xwb", make_xwb), ("xsb", make_xsb)):
        path = os.path.join(here, BANK_NAME + "." + ext)
        with open(path, "wb") as f:
            f.write(make())
        print(path)


if __name__ == "__main__":
    main()
