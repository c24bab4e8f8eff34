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

-- Facebook accounts connected through FacebookImport.aspx, under the module and user the page receives in "mid" and "uid" (mid_uid).
CREATE TABLE IF NOT EXISTS LanraVexGallery_FacebookAccounts
(
    AccountKey TEXT NOT NULL,
    FacebookUserID TEXT NOT NULL,
    Token TEXT NOT NULL,
    DataSource TEXT,
    PRIMARY KEY (AccountKey, FacebookUserID)
);

-- Thumbnail configurations of the viewers that show a gallery (DataAcess.GetThumbs; the viewers write
-- them). GrayScale is "1" for gray thumbnails; SSTNType is not empty when a small (SSTN) thumbnail is made.
CREATE TABLE IF NOT EXISTS LanraVexGallery_ViewerThumbSettings
(
    ViewerThumbID INTEGER PRIMARY KEY AUTOINCREMENT,
    ModuleID INTEGER,
    ThumbType TEXT NOT NULL DEFAULT '',
    ThumbWidth INTEGER NOT NULL,
    ThumbHeight INTEGER NOT NULL,
    SSTNWidth INTEGER NOT NULL DEFAULT 0,
    SSTNHeight INTEGER NOT NULL DEFAULT 0,
    SSTNType TEXT NOT NULL DEFAULT '',
    CropVerticalImages BOOLEAN NOT NULL DEFAULT 0,
    CropMediaSquare BOOLEAN NOT NULL DEFAULT 0,
    RandomSettings TEXT NOT NULL DEFAULT '',
    TabID INTEGER,
    PortalID INTEGER,
    GrayScale TEXT NOT NULL DEFAULT '',
    SSTNCornerRadius INTEGER NOT NULL DEFAULT 0,
    ThumbMethod INTEGER NOT NULL DEFAULT 0,
    TransparentBackground BOOLEAN NOT NULL DEFAULT 0,
    GalleryId INTEGER NOT NULL
);

-- The viewer thumbnails made of the galleries' media (DataAcess.InsertViewerThumbData).
CREATE TABLE IF NOT EXISTS LanraVexGallery_ViewerThumbs
(
    GalMediaID INTEGER NOT NULL,
    GalleryID INTEGER NOT NULL,
    ThumbPath TEXT NOT NULL,
    MediaPosition INTEGER NOT NULL DEFAULT 0,
    ContainerHeight INTEGER NOT NULL DEFAULT 0,
    EValue INTEGER NOT NULL DEFAULT 0,
    GValue INTEGER NOT NULL DEFAULT 0,
    PhoneImageURL TEXT,
    CropVerticalImages BOOLEAN NOT NULL DEFAULT 0,
    CropMediaSquare BOOLEAN NOT NULL DEFAULT 0,
    SSTNCornerRadius INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_GalleryRolePermissions
(
    GalleryID INTEGER NOT NULL,
    RoleID INTEGER NOT NULL,
    ViewPermission INTEGER NOT NULL,
    EditPermission INTEGER NOT NULL,
    PRIMARY KEY (GalleryID, RoleID)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_GalleryUserPermissions
(
    GalleryID INTEGER NOT NULL,
    UserID INTEGER NOT NULL,
    CanView INTEGER NOT NULL,
    CanEdit INTEGER NOT NULL,
    PRIMARY KEY (GalleryID, UserID)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_GalleryLocalization
(
    GalleryID INTEGER NOT NULL,
    PortalID INTEGER NOT NULL,
    LanguageCode TEXT NOT NULL,
    LanguageName TEXT,
    Title TEXT,
    Description TEXT,
    PRIMARY KEY (GalleryID, LanguageCode)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_GallerySecurity
(
    GalleryID INTEGER NOT NULL,
    Settings TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_GallerySocialGroups
(
    GalleryID INTEGER NOT NULL,
    GroupID INTEGER NOT NULL,
    PRIMARY KEY (GalleryID, GroupID)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_Media
(
    MediaID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    ModuleID INTEGER,
    UserID INTEGER,
    GalleryID INTEGER NOT NULL,
    CategoryID INTEGER NOT NULL,
    MediaType TEXT NOT NULL,
    Title TEXT,
    Subtitle TEXT,
    Description TEXT,
    FileName TEXT,
    ThumbUrl TEXT,
    ThumbFileName TEXT,
    FileExtension TEXT,
    MediaLink TEXT,
    Approved TEXT,
    DownloadUrl TEXT,
    HiResVersion TEXT,
    FileSize INTEGER,
    ExifMetadata TEXT,
    Latitude REAL,
    Longitude REAL,
    ShortEmbedUrl TEXT,
    Info TEXT,
    StartupImage TEXT,
    Position INTEGER NOT NULL DEFAULT 0,
    CreatedDate TEXT
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_ErrorLog
(
    PortalID INTEGER,
    UserID INTEGER,
    Message TEXT,
    Exception TEXT,
    LogDate TEXT
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_Tags
(
    TagID INTEGER PRIMARY KEY AUTOINCREMENT,
    PortalID INTEGER NOT NULL,
    Name TEXT NOT NULL,
    UNIQUE (PortalID, Name)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_MediaTags
(
    TagID INTEGER NOT NULL,
    MediaID INTEGER NOT NULL,
    PRIMARY KEY (TagID, MediaID)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_MediaLocalization
(
    MediaID INTEGER NOT NULL,
    PortalID INTEGER NOT NULL,
    LanguageCode TEXT NOT NULL,
    LanguageName TEXT,
    Title TEXT,
    Subtitle TEXT,
    Description TEXT,
    MediaLink TEXT,
    AmazonUrl TEXT,
    PRIMARY KEY (MediaID, LanguageCode)
);

CREATE TABLE IF NOT EXISTS LanraVexGallery_VideoServiceSchedulerItems
(
    ItemID INTEGER PRIMARY KEY AUTOINCREMENT,
    VideoID TEXT NOT NULL,
    PictureID INTEGER NOT NULL,
    VideoService TEXT NOT NULL
);
