-- Tables that DBHelper reads and writes: the measuring units and the queued re-send commands.
CREATE TABLE [UnitNames] ([MN] TEXT NOT NULL PRIMARY KEY, [UnitName] TEXT NOT NULL);
CREATE TABLE [Command] ([id] INTEGER PRIMARY KEY AUTOINCREMENT, [time] TEXT NOT NULL, [MN] TEXT NOT NULL, [CN] TEXT NOT NULL, [Execed] INTEGER NOT NULL DEFAULT 0);
