global using eLocalDbUsageType = SoldaVel.EntityMain.SubRoot_DBEntity.LocalDB.eLocalDbUsageType;
global using eLocalDBUsageType = SoldaVel.EntityMain.SubRoot_DBEntity.LocalDB.eLocalDbUsageType;
