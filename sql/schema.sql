-- The tables that the program writes. Run once on the server (sqlcmd -i sql/schema.sql);
-- it creates the databases RFCommon and RFCommon_LOGS: to use another name, change it here
-- and give the same name as the database in the program's settings.
CREATE DATABASE [RFCommon];
CREATE DATABASE [RFCommon_LOGS];

-- One row per saved change, written by QuaberexServerActions.SaveLog.
CREATE TABLE [RFCommon_LOGS].[dbo].[ax_CrudLogs] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [IDEntity] INT NOT NULL,
    [DocNature] TINYINT NULL,
    [EntityNature] TINYINT NULL,
    [OperationNature] TINYINT NOT NULL,
    [IDUser] INT NOT NULL,
    [LogDate] DATETIME NOT NULL,
    [MetaData] NVARCHAR(4000) NULL,
    [ClassType] INT NULL
);

-- Cells, pallets and forks with their tags (tag IDs separated by commas, semicolons or spaces).
-- The edit form's delete sets Deleted = 1.
CREATE TABLE [RFCommon].[dbo].[Zones] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(200) NULL,
    [Tags] NVARCHAR(4000) NULL,
    [Deleted] BIT NOT NULL DEFAULT 0
);
CREATE TABLE [RFCommon].[dbo].[ObjectList] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(200) NULL,
    [Tags] NVARCHAR(4000) NULL,
    [Deleted] BIT NOT NULL DEFAULT 0
);
CREATE TABLE [RFCommon].[dbo].[MobileEquipment] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(200) NULL,
    [Tags] NVARCHAR(4000) NULL,
    [Deleted] BIT NOT NULL DEFAULT 0
);
