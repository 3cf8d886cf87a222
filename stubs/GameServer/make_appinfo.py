# Makes appinfo.db, the app-info database that the server stand-in serves (table SlicedInfo as
# src/AppInfoDBItem.cs reads it): one row for each asset that ServerData.txt's [bundle] section lists.
import sqlite3, os
here = os.path.dirname(os.path.abspath(__file__))
names, section = [], None
for line in open(os.path.join(here, "ServerData.txt"), encoding="utf-8"):
    line = line.strip()
    if not line or line.startswith("#"):
        continue
    if line.startswith("["):
        section = line.strip("[]")
    elif section == "bundle":
        names += line.split("`")[1].split(",")
path = os.path.join(here, "appinfo.db")
if os.path.exists(path):
    os.remove(path)
db = sqlite3.connect(path)
db.execute("create table SlicedInfo (ResNo integer, ResName text, ResPath text, PosX real, PosY real, Width real, Height real, LayerOrder integer)")
for i, name in enumerate(names):
    w, h = (450, 800) if name.endswith("bg") or name.startswith("bg_") or name.startswith("illust") else (128, 128)
    db.execute("insert into SlicedInfo values (?, ?, ?, ?, ?, ?, ?, ?)", (i + 1, name, "sliced/" + name, 0, 0, w, h, 0))
db.commit()
db.close()
