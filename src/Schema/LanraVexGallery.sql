-- Schema of the gallery's own tables (SQLite).

CREATE TABLE IF NOT EXISTS LanraVexGallery_Categories
(
    Category_ID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    Title TEXT NOT NULL,
    Description TEXT,
    Position INTEGER NOT NULL DEFAULT 0,
    CreatedByUserID INTEGER,
    CreatedDate TEXT,
    ViewAll INTEGER NOT NULL DEFAULT 1,
    EditAll INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_Galleries
(
    Gallery_ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Category_ID INTEGER NOT NULL,
    PortalID INTEGER NOT NULL,
    Title TEXT NOT NULL,
    Description TEXT,
    Position INTEGER NOT NULL DEFAULT 0,
    CreatedByUserID INTEGER,
    CreatedDate TEXT,
    LastModified TEXT,
    PublishDate TEXT,
    ExpireDate TEXT,
    Active INTEGER NOT NULL DEFAULT 1,
    Approved INTEGER NOT NULL DEFAULT 1,
    ViewAll INTEGER NOT NULL DEFAULT 1,
    EditAll INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_CategoryRolePermissions
(
    CategoryID INTEGER NOT NULL,
    RoleID INTEGER NOT NULL,
    ViewPermission INTEGER NOT NULL,
    EditPermission INTEGER NOT NULL,
    PRIMARY KEY (CategoryID, RoleID)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_CategoryUserPermissions
(
    CategoryID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    CanView INTEGER NOT NULL,
    CanEdit INTEGER NOT NULL,
    PRIMARY KEY (CategoryID, UserID)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_CategoryLocalization
(
    CategoryID INTEGER NOT NULL,
    PortalID INTEGER NOT NULL,
    LanguageCode TEXT NOT NULL,
    LanguageName TEXT,
    Title TEXT,
    Description TEXT,
    PRIMARY KEY (CategoryID, LanguageCode)
);
