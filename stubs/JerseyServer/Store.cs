// Stand-in for the game's web service, written for this project: what it keeps in its data folder
// (users.json, tokens.json, jerseys.json, settings.json, and each jersey's files under jerseys/<folder>/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using StbImageWriteSharp;

namespace JerseyServer
{
    public class UserRecord
    {
        public string UserUid;
        public int UserId;
        public string Email;
        public string Password;
        public string FacebookId;
        public string FirstName;
        public string LastName;
        public string Nickname;
        public string Country;
        public string CountryIso2;
        public string CountryIso3;
        public int TeamId;
        public string TeamName;
        public int TokenBalance;
        public long RegisteredMs;
        public long LastLoginMs;
        public List<string> WatchedVideos = new List<string>();
    }

    public class TokenRecord
    {
        public string Token;
        public string UserUid;
        public long ExpiresMs;
    }

    /// <summary>A store jersey (no OwnerUid) or a user's jersey; its files are in jerseys/Folder/.
    /// JerseyType: 0 none, 1 home, 2 away.</summary>
    public class JerseyRecord
    {
        public string Uid;
        public string OwnerUid;
        public string Folder;
        public int Price;
        public int Sequence;
        public string ParentUid;
        public bool PurchasedFromStore;
        public int JerseyType;
    }

    public class Settings
    {
        public int CustomJerseyPrice;
        public int CustomizeJerseyPrice;
        public int VideoReward;
        public int RememberMeDays;
    }

    class SeedJersey
    {
        public string Uid;
        public string Owner;
        public int Sequence;
        public int Price;
        public int JerseyType;
        public string Color;
    }

    class Seed : Settings
    {
        public GameData Design;
        public List<UserRecord> Users;
        public List<SeedJersey> Jerseys;
    }

    public class Store
    {
        /// <summary>File names of a jersey's parts, by the JerseyImageContentDto field that carries them.</summary>
        public static readonly Dictionary<string, string> FileNames = new Dictionary<string, string>
        {
            { "Thumbnail", "thumbnail.png" }, { "PlayerFront", "playerfront.png" }, { "Jersey", "jersey.png" },
            { "Neck", "neck.png" }, { "Shorts", "shorts.png" }, { "Shoulder", "shoulder.png" }, { "JsonData", "design.json" },
        };

        public readonly string Dir;
        public Settings Settings;
        public List<UserRecord> Users;
        public List<TokenRecord> Tokens;
        public List<JerseyRecord> Jerseys;

        public Store(string dir)
        {
            Dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(Dir);
            if (!File.Exists(Path.Combine(Dir, "users.json")))
            {
                WriteSeed();
            }
            Settings = Read<Settings>("settings.json");
            Users = Read<List<UserRecord>>("users.json");
            Tokens = Read<List<TokenRecord>>("tokens.json");
            Jerseys = Read<List<JerseyRecord>>("jerseys.json");
        }

        public string JerseyFolder(string folder)
        {
            return Path.Combine(Dir, "jerseys", folder);
        }

        public void Save()
        {
            Write("settings.json", Settings);
            Write("users.json", Users);
            Write("tokens.json", Tokens);
            Write("jerseys.json", Jerseys);
        }

        /// <summary>Writes a jersey folder (a new name unless given) with the files (name to bytes); returns its name.</summary>
        public string AddFolder(Dictionary<string, byte[]> files, string folder = null)
        {
            folder = folder ?? Guid.NewGuid().ToString();
            string path = JerseyFolder(folder);
            Directory.CreateDirectory(path);
            foreach (var f in files)
            {
                File.WriteAllBytes(Path.Combine(path, f.Key), f.Value);
            }
            return folder;
        }

        T Read<T>(string name)
        {
            return Json.Parse<T>(File.ReadAllText(Path.Combine(Dir, name)));
        }

        void Write(string name, object value)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path + ".tmp", Json.Text(value, true));
            File.Move(path + ".tmp", path, true);
        }

        void WriteSeed()
        {
            string text;
            using (var s = typeof(Store).Assembly.GetManifestResourceStream("JerseyServer.seed.json"))
            using (var r = new StreamReader(s))
            {
                text = r.ReadToEnd();
            }
            var seed = Json.Parse<Seed>(text);
            long now = Json.NowMs();
            foreach (var u in seed.Users)
            {
                u.RegisteredMs = now;
                u.LastLoginMs = now;
            }
            byte[] design = System.Text.Encoding.UTF8.GetBytes(Json.Text(seed.Design, false));
            Jerseys = new List<JerseyRecord>();
            foreach (var j in seed.Jerseys)
            {
                var files = new Dictionary<string, byte[]>();
                byte[] png = BlankPng(j.Color, 64, 64);
                foreach (var name in FileNames.Values)
                {
                    files[name] = name.EndsWith(".json") ? design : png;
                }
                var owner = j.Owner == null ? null : seed.Users.First(u => u.Email == j.Owner);
                Jerseys.Add(new JerseyRecord
                {
                    Uid = j.Uid, OwnerUid = owner?.UserUid, Folder = AddFolder(files, j.Uid), Price = j.Price,
                    Sequence = j.Sequence, JerseyType = j.JerseyType,
                });
            }
            Settings = new Settings
            {
                CustomJerseyPrice = seed.CustomJerseyPrice, CustomizeJerseyPrice = seed.CustomizeJerseyPrice,
                VideoReward = seed.VideoReward, RememberMeDays = seed.RememberMeDays,
            };
            Users = seed.Users;
            Tokens = new List<TokenRecord>();
            Save();
        }

        /// <summary>A PNG of one colour, given as hex RRGGBBAA.</summary>
        public static byte[] BlankPng(string rgba, int width, int height)
        {
            byte[] colour = Convert.FromHexString(rgba ?? "FFFFFFFF");
            var pixels = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = colour[i % 4];
            }
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
    }

    /// <summary>JSON with Unity's JsonUtility rules: public and [SerializeField] fields only, no properties,
    /// no object or UnityEngine.Object fields.</summary>
    public static class Json
    {
        class FieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// Unlike JsonUtility, this list takes public and readonly fields of any class, whether
            /// or not it is marked [Serializable]. Newtonsoft uses this list only for object
            /// contracts, so it still writes dictionaries, such as Answer's, and top-level lists,
            /// which JsonUtility does not.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField), true))
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.FieldType != typeof(object)
                        && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string Text(object value, bool indented)
        {
            return JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None, settings);
        }

        public static T Parse<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text, settings);
        }

        public static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>The service's date form, "/Date(ms+0000)/".</summary>
        public static string Date(long ms)
        {
            return "/Date(" + ms + "+0000)/";
        }

        /// <summary>Sets a private [SerializeField] field of a game shape (its dates).</summary>
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .SetValue(target, value);
        }
    }
}
