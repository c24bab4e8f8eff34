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
