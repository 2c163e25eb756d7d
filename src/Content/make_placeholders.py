#!/usr/bin/env python3
"""Writes the placeholder content: flat-colour PNG textures (built to .xnb by Content.mgcb)
and the XACT sound data in Audio/ (the settings file, SFX and Music banks of silent waves),
in the layout that MonoGame's AudioEngine, SoundBank and WaveBank readers take.
Run from this folder, then: dotnet mgcb /@:Content.mgcb"""
import os, struct, zlib

GREY, LIGHT, DARK = (200, 200, 210, 255), (235, 235, 240, 255), (60, 60, 70, 255)
TEXTURES = {
    "blank": (1, 1, (255, 255, 255, 255)),
    "explosion": (64, 64, (255, 255, 255, 255)),
    "Eff_flower": (128, 128, (230, 120, 200, 255)),
    "Textures/Menu/Black_fade": (16, 16, (0, 0, 0, 255)),
    "Textures/Menu/White_fade": (16, 16, (255, 255, 255, 255)),
    "Textures/Menu/Minetix_Logo": (400, 150, LIGHT),
    "Textures/Menu/A": (64, 64, (40, 180, 40, 255)),
    "Textures/Menu/S_BackArrow": (64, 64, LIGHT),
    "Textures/Menu/leftThumbHor": (128, 64, DARK),
    "Textures/Menu/normalMode": (400, 300, GREY),
    "Textures/Menu/extremeMode": (400, 300, GREY),
    "Textures/Menu/markingMode": (400, 300, (255, 255, 255, 90)),
    "Textures/Menu/life": (48, 48, (220, 40, 60, 255)),
    "Textures/bobbyLogo": (600, 300, LIGHT),
    "Textures/creditsBack": (900, 120, DARK),
    "Textures/flowers": (1920, 1080, (90, 140, 190, 255)),
    "Textures/flowers_top": (1920, 60, (70, 150, 80, 255)),
    "Textures/HS_backPlate": (1700, 900, LIGHT),
    "Textures/HS_markPos": (700, 55, (255, 220, 80, 255)),
    "Textures/HS_markPosGlobal": (700, 55, (255, 220, 80, 255)),
    "Textures/trialScreen": (800, 500, LIGHT),
    "Textures/messCongrats": (520, 380, LIGHT),
    "Textures/messDance": (300, 150, (230, 120, 200, 255)),
    "Textures/colorBox": (460, 260, DARK),
    "Textures/colorBall_l1": (60, 60, (255, 255, 255, 255)),
    "Textures/colorBall_l2": (50, 50, (255, 255, 255, 255)),
    "Textures/colorBall_l3": (50, 50, (255, 255, 255, 40)),
    "Textures/BlackMirr": (226, 60, (0, 0, 0, 120)),
    "Textures/Faces/bodyBase": (226, 226, (255, 255, 255, 255)),
}
for face in ["faceBase", "faceHappy", "faceJump", "faceLeft", "faceRight", "faceSad",
             "faceBase_blink", "faceHappy_blink"]:
    TEXTURES["Textures/Faces/" + face] = (1130, 226, (0, 0, 0, 0))
for button, colour in [("A", (40, 180, 40, 255)), ("B", (210, 40, 40, 255)),
                       ("X", (40, 80, 210, 255)), ("Y", (230, 200, 30, 255))]:
    TEXTURES["Textures/Buttons/Btn_" + button] = (64, 64, colour)
    TEXTURES["Textures/Buttons/Btn_" + button + "_glow"] = (80, 80, (255, 255, 255, 160))
TEXTURES["Textures/Buttons/Btn_Exit"] = (64, 64, DARK)
TEXTURES["Textures/Buttons/Btn_Start"] = (64, 64, LIGHT)
for part in ["Eye", "Head", "Mun"]:
    for i in range(1, 5):
        TEXTURES["Textures/FaceStuff/As_%s%d" % (part, i)] = (226, 226, (255, 255, 255, 0))

SFX = ["freeze_plock2", "menu_change_selection", "bass_drum", "rocket_explode", "letsdance2",
       "aaa", "wii", "Flag_Loss3", "Flag_Capture"]
MUSIC = ["Sqong_2"]
VARIABLES = ["MusicVolume", "SFXVolume"]
RATE, ZERO_DB = 22050, 180  # 180 is XACT's byte for 0 dB


def png(path, w, h, rgba):
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    row = b"\0" + bytes(rgba) * w
    data = b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 6, 0, 0, 0))
    data += chunk(b"IDAT", zlib.compress(row * h, 9)) + chunk(b"IEND", b"")
    os.makedirs(os.path.dirname(path) or ".", exist_ok=True)
    open(path, "wb").write(data)


def settings():
    """The .xgs: one category, the two public global volume variables, and one volume curve
    for each (0 gives -96 dB, 1 gives 0 dB)."""
    head = 4 + 15 + 14 + 11 * 4
    cats = struct.pack("<BHHBHBB", 255, 0, 0, 0, 0, ZERO_DB, 0)
    variables = b"".join(struct.pack("<Bfff", 1, 1.0, 0.0, 1.0) for _ in VARIABLES)
    rpc = b"".join(struct.pack("<HBH", i, 2, 0) + struct.pack("<ffBffB", 0, -9600, 0, 1, 0, 0)
                   for i in range(len(VARIABLES)))
    cat_names = b"Default\0"
    var_names = b"".join(n.encode() + b"\0" for n in VARIABLES)
    o_cats = head; o_vars = o_cats + len(cats); o_rpc = o_vars + len(variables)
    o_catn = o_rpc + len(rpc); o_varn = o_catn + len(cat_names)
    header = b"XGSF" + struct.pack("<HHHIIB", 0, 42, 0, 0, 0, 1)
    header += struct.pack("<HHHHHHH", 1, len(VARIABLES), 0, 0, len(VARIABLES), 0, 0)
    header += struct.pack("<11I", o_cats, o_vars, 0, 0, 0, 0, o_catn, o_varn, o_rpc, 0, 0)
    return header + cats + variables + rpc + cat_names + var_names, [o_rpc + i * 23 for i in range(len(VARIABLES))]


def wave_bank(name, count, seconds):
    wave = b"\0" * int(RATE * seconds) * 2
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    bank = struct.pack("<II", 0, count) + name.encode().ljust(64, b"\0") + struct.pack("<III", 24, 64, 4)
    entries = b"".join(struct.pack("<IIIIII", 0, fmt, i * len(wave), len(wave), 0, 0) for i in range(count))
    o_bank = 4 + 4 + 4 + 5 * 8
    o_entries = o_bank + len(bank); o_data = o_entries + len(entries)
    header = b"WBND" + struct.pack("<ii", 46, 44)
    header += struct.pack("<10i", o_bank, len(bank), o_entries, len(entries), 0, 0, 0, 0, o_data, len(wave) * count)
    return header + bank + entries + wave * count


def sound_bank(name, cues, curve_offset, looped):
    """Every cue is simple and has one sound. A looped sound is complex: one clip playing its
    wave with loop count 255, forever, as music needs."""
    head = 4 + 15 + 15 + 10 * 4 + 64
    names = b"".join(c.encode() + b"\0" for c in cues)
    o_wb = head; o_names = o_wb + 64; o_cues = o_names + len(names)
    o_sounds = o_cues + 5 * len(cues)
    rpc = struct.pack("<HBI", 7, 1, curve_offset)
    sounds, clips = [], b""
    size = 12 + len(rpc) if not looped else 10 + len(rpc) + 9
    o_clips = o_sounds + size * len(cues)
    for i, _ in enumerate(cues):
        if looped:
            clip_at = o_clips + len(clips)
            clips += struct.pack("<BIHBBHBBHH", 1, 1 | (0 << 5), 0, 0, 0, i, 0, 255, 0, 0)
            sounds.append(struct.pack("<BHBhBHB", 1 | 2, 0, ZERO_DB, 0, 0, 0, 1) + rpc
                          + struct.pack("<BIHH", ZERO_DB, clip_at, 0, 0))
        else:
            sounds.append(struct.pack("<BHBhBHHB", 2, 0, ZERO_DB, 0, 0, 0, i, 0) + rpc)
    cue_table = b"".join(struct.pack("<BI", 0, o_sounds + i * size) for i in range(len(cues)))
    header = b"SDBK" + struct.pack("<HHHIIB", 0, 43, 0, 0, 0, 1)
    header += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, len(cues), len(names), 0)
    header += struct.pack("<10I", o_cues, 0, o_names, 0, 0, 0, o_wb, 0, 0, o_sounds)
    header += name.encode().ljust(64, b"\0")
    return header + name.encode().ljust(64, b"\0") + names + cue_table + b"".join(sounds) + clips


if __name__ == "__main__":
    for path, (w, h, colour) in TEXTURES.items():
        png(path + ".png", w, h, colour)
    os.makedirs("Audio", exist_ok=True)
    xgs, curves = settings()
    open("Audio/Dancing.xgs", "wb").write(xgs)
    for bank, cues, curve, seconds, looped in [("Music", MUSIC, curves[0], 2.0, True),
                                               ("SFX", SFX, curves[1], 0.5, False)]:
        open("Audio/%s.xwb" % bank, "wb").write(wave_bank(bank, len(cues), seconds))
        open("Audio/%s.xsb" % bank, "wb").write(sound_bank(bank, cues, curve, looped))
