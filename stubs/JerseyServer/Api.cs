// Stand-in for the game's web service, written for this project: the endpoints. They answer in the
// game's own shapes (src/WCF/*.cs, src/Webserver.Responses.cs); failures answer Status:false with the
// reason in ContextObject. Tokens are only ever taken for what is bought, credited for a watched video.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace JerseyServer
{
    public partial class Server
    {
        readonly Store store;

        object Call(string endpoint, string body, NameValueCollection query)
        {
            switch (endpoint)
            {
                case "Authenticate":
                    return Authenticate(JObject.Parse(body));
                case "AuthenticateWithToken":
                    return AuthenticateWithToken(JObject.Parse(body));
                case "AuthenticateWithFacebookId":
                    return AuthenticateWithFacebookId(JObject.Parse(body));
                case "GetJerseys":
                    return GetJerseys(query["userUid"], query["teamId"]);
                case "SaveJersey":
                    return SaveJersey(Parse<SaveCustomJersey>(body));
                case "CustomizeJersey":
                    return Customize(Parse<CustomizeJersey>(body));
                case "BuyJersey":
                    return Buy(Parse<BuyJersey>(body));
                case "SetJersey":
                    return SetJersey(Parse<HomeAwayType>(body));
                default:
                    return MarkVideoAsWatched(Parse<MarkVideoAsWatched>(body));
            }
        }

        static T Parse<T>(string body) where T : class
        {
            var value = Json.Parse<T>(body);
            if (value == null)
            {
                throw new Newtonsoft.Json.JsonException("empty body");
            }
            return value;
        }

        static Dictionary<string, object> Answer(string endpoint, bool status, string context)
        {
            return new Dictionary<string, object>
            {
                { endpoint + "Result", new OperationStatus { Status = status, Message = status ? "Success" : "Failed", ContextObject = context } },
            };
        }

        static Dictionary<string, object> Fail(string endpoint, string reason)
        {
            return Answer(endpoint, false, reason);
        }

        static Dictionary<string, object> Ok(string endpoint, string context)
        {
            return Answer(endpoint, true, context);
        }

        static string Field(JObject body, string name)
        {
            var t = body.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return t == null || t.Type == JTokenType.Null ? null : t.ToString();
        }

        static bool Flag(JObject body, string name)
        {
            bool value;
            return bool.TryParse(Field(body, name), out value) && value;
        }

        UserRecord User(string userUid)
        {
            return store.Users.FirstOrDefault(u => u.UserUid == userUid);
        }

        // ---- sign-in ----

        WCF.AuthenticateResultRootObject Authenticate(JObject body)
        {
            string email = Field(body, "email");
            string password = Field(body, "password");
            var user = store.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
            var result = user == null || user.Password != password ? Denied() : Granted(user, Flag(body, "rememberMe") ? NewToken(user) : null);
            return new WCF.AuthenticateResultRootObject { AuthenticateResult = result };
        }

        WCF.AuthenticateWithTokenResultRootObject AuthenticateWithToken(JObject body)
        {
            string userUid = Field(body, "userUid");
            string token = Field(body, "token");
            long now = Json.NowMs();
            var t = store.Tokens.FirstOrDefault(x => x.Token == token && x.UserUid == userUid && x.ExpiresMs > now);
            var user = t == null ? null : User(userUid);
            return new WCF.AuthenticateWithTokenResultRootObject { AuthenticateWithTokenResult = user == null ? Denied() : Granted(user, t) };
        }

        WCF.AuthenticateWithFacebookIdResultRootObject AuthenticateWithFacebookId(JObject body)
        {
            string facebookId = Field(body, "facebookId");
            var user = string.IsNullOrEmpty(facebookId) ? null : store.Users.FirstOrDefault(u => u.FacebookId == facebookId);
            var result = user == null ? Denied() : Granted(user, Flag(body, "rememberMe") ? NewToken(user) : null);
            return new WCF.AuthenticateWithFacebookIdResultRootObject { AuthenticateWithFacebookIdResult = result };
        }

        TokenRecord NewToken(UserRecord user)
        {
            long now = Json.NowMs();
            store.Tokens.RemoveAll(t => t.ExpiresMs <= now);
            var token = new TokenRecord
            {
                Token = Guid.NewGuid().ToString("N"), UserUid = user.UserUid,
                ExpiresMs = now + store.Settings.RememberMeDays * 86400000L,
            };
            store.Tokens.Add(token);
            return token;
        }

        static WCF.AuthenticateResult Denied()
        {
            return new WCF.AuthenticateResult { Authenticated = false, AuthenticationStatus = 0 };
        }

        WCF.AuthenticateResult Granted(UserRecord user, TokenRecord token)
        {
            user.LastLoginMs = Json.NowMs();
            store.Save();
            WCF.RememberMe remember = null;
            if (token != null)
            {
                remember = new WCF.RememberMe { Token = token.Token };
                Json.SetField(remember, "ExpiresOn", Json.Date(token.ExpiresMs));
            }
            var person = new WCF.Person
            {
                Country = new WCF.Country
                {
                    Name = user.Country, ISO2Code = user.CountryIso2, ISO3Code = user.CountryIso3,
                    Language = new WCF.Language { Description = "English", LanguageType = 1 },
                },
                FirstName = user.FirstName, LastName = user.LastName, Nickname = user.Nickname, UserUid = user.UserUid,
                UserTimeZoneId = "UTC",
            };
            Json.SetField(person, "CreatedDate", Json.Date(user.RegisteredMs));
            var logon = new WCF.LogonData
            {
                Email = user.Email, FacebookId = user.FacebookId, IsOnline = true, IsPremiumUser = false,
                LanguageCode = 1, LogonStatusType = 1, RoleType = 1, Person = person,
                Team = new WCF.Team { TeamId = user.TeamId, TeamName = user.TeamName },
                TokenBalance = user.TokenBalance, UserId = user.UserId, UserUid = user.UserUid,
                Permissions = new List<bool>(),
            };
            Json.SetField(logon, "LastLoginDate", Json.Date(user.LastLoginMs));
            Json.SetField(logon, "RegistrationDate", Json.Date(user.RegisteredMs));
            return new WCF.AuthenticateResult { Authenticated = true, AuthenticationStatus = 1, LogonData = logon, RememberMe = remember };
        }

        // ---- jerseys ----

        object GetJerseys(string userUid, string teamId)
        {
            var user = User(userUid);
            if (user == null)
            {
                return Fail("GetJerseys", "Unknown user");
            }
            if (teamId != user.TeamId.ToString())
            {
                return Fail("GetJerseys", "Team " + teamId + " is not the user's team");
            }
            var owned = store.Jerseys.Where(j => j.OwnerUid == user.UserUid).Select(j => new UserJersey
            {
                Uid = j.Uid, JerseyType = j.JerseyType, PurchasedFromStore = j.PurchasedFromStore,
                isDefault = false, ParentUid = j.ParentUid, JerseyVisuals = Visuals(j),
            });
            var shop = store.Jerseys.Where(j => j.OwnerUid == null).OrderBy(j => j.Sequence).Select(j => new StoreJersey
            {
                Price = j.Price, Sequence = j.Sequence, Uid = j.Uid, JerseyVisuals = Visuals(j),
            });
            return new JerseysResponse
            {
                GetJerseysResult = new Jerseys
                {
                    CustomJerseyPrice = store.Settings.CustomJerseyPrice,
                    CustomizeJerseyPrice = store.Settings.CustomizeJerseyPrice,
                    OwnedJerseys = owned.ToArray(), StoreJerseys = shop.ToArray(),
                    TeamId = user.TeamId, UserId = user.UserUid,
                },
            };
        }

        JerseyVisualsType Visuals(JerseyRecord j)
        {
            string root = BaseUrl + "files/" + j.Folder + "/";
            return new JerseyVisualsType
            {
                JerseyUrl = root + "jersey.png", JsonDataUrl = root + "design.json", NeckUrl = root + "neck.png",
                PlayerFrontUrl = root + "playerfront.png", ShortsUrl = root + "shorts.png",
                ShoulderUrl = root + "shoulder.png", ThumbnailUrl = root + "thumbnail.png",
            };
        }

        /// <summary>The seven uploaded parts (base64) decoded to file name and bytes, or null with the reason.</summary>
        static Dictionary<string, byte[]> Decode(JerseyImageContentDto content, out string reason)
        {
            reason = null;
            if (content == null)
            {
                reason = "No jerseyImageContent";
                return null;
            }
            var files = new Dictionary<string, byte[]>();
            foreach (var part in Store.FileNames)
            {
                string text = (string)typeof(JerseyImageContentDto).GetField(part.Key).GetValue(content);
                try
                {
                    files[part.Value] = Convert.FromBase64String(text ?? string.Empty);
                }
                catch (FormatException)
                {
                    files[part.Value] = new byte[0];
                }
                if (files[part.Value].Length == 0)
                {
                    reason = "Missing or unreadable " + part.Key;
                    return null;
                }
            }
            return files;
        }

        string Charge(UserRecord user, int price)
        {
            if (user.TokenBalance < price)
            {
                return "Not enough tokens: the price is " + price + ", the balance " + user.TokenBalance;
            }
            user.TokenBalance -= price;
            return null;
        }

        object SaveJersey(SaveCustomJersey request)
        {
            var user = User(request.userUid);
            if (user == null)
            {
                return Fail("SaveJersey", "Unknown user");
            }
            string reason;
            var files = Decode(request.jerseyImageContent, out reason);
            if (files == null || (reason = Charge(user, store.Settings.CustomJerseyPrice)) != null)
            {
                return Fail("SaveJersey", reason);
            }
            string uid = Guid.NewGuid().ToString();
            var jersey = new JerseyRecord { Uid = uid, OwnerUid = user.UserUid, Folder = store.AddFolder(files, uid) };
            store.Jerseys.Add(jersey);
            store.Save();
            return Ok("SaveJersey", jersey.Uid);
        }

        /// <summary>jerseyUid is a store jersey, or (as DataManagerJersey sends once the user owns one) an
        /// owned jersey made from it. The first design from a store jersey costs its price, later ones
        /// CustomizeJerseyPrice, as DataManagerJersey.GetRightPrice shows.</summary>
        object Customize(CustomizeJersey request)
        {
            var user = User(request.userUid);
            if (user == null)
            {
                return Fail("CustomizeJersey", "Unknown user");
            }
            var shop = store.Jerseys.FirstOrDefault(j => j.OwnerUid == null && j.Uid == request.jerseyUid);
            if (shop == null)
            {
                var mine = store.Jerseys.FirstOrDefault(j => j.OwnerUid == user.UserUid && j.Uid == request.jerseyUid);
                shop = mine?.ParentUid == null ? null : store.Jerseys.FirstOrDefault(j => j.OwnerUid == null && j.Uid == mine.ParentUid);
            }
            if (shop == null)
            {
                return Fail("CustomizeJersey", "Unknown store jersey");
            }
            string reason;
            var files = Decode(request.jerseyImageContent, out reason);
            if (files == null || (reason = Charge(user, StorePrice(user, shop))) != null)
            {
                return Fail("CustomizeJersey", reason);
            }
            string uid = Guid.NewGuid().ToString();
            var jersey = new JerseyRecord
            {
                Uid = uid, OwnerUid = user.UserUid, Folder = store.AddFolder(files, uid), ParentUid = shop.Uid,
            };
            store.Jerseys.Add(jersey);
            store.Save();
            return Ok("CustomizeJersey", jersey.Uid);
        }

        /// <summary>What the game shows for a store jersey (DataManagerJersey.GetRightPrice, on the buy button):
        /// its price, or CustomizeJerseyPrice once the user owns a jersey made from it.</summary>
        int StorePrice(UserRecord user, JerseyRecord shop)
        {
            bool ownsOne = store.Jerseys.Any(j => j.OwnerUid == user.UserUid && j.ParentUid == shop.Uid);
            return ownsOne ? store.Settings.CustomizeJerseyPrice : shop.Price;
        }

        /// <summary>The owned copy keeps the store jersey's uid (DataManagerJersey selects it by that uid)
        /// and files; it costs what the game shows for it (StorePrice).</summary>
        object Buy(BuyJersey request)
        {
            var user = User(request.userUid);
            if (user == null)
            {
                return Fail("BuyJersey", "Unknown user");
            }
            var shop = store.Jerseys.FirstOrDefault(j => j.OwnerUid == null && j.Uid == request.jerseyUid);
            if (shop == null)
            {
                return Fail("BuyJersey", "Unknown store jersey");
            }
            if (store.Jerseys.Any(j => j.OwnerUid == user.UserUid && j.Uid == shop.Uid))
            {
                return Fail("BuyJersey", "Already bought");
            }
            string reason = Charge(user, StorePrice(user, shop));
            if (reason != null)
            {
                return Fail("BuyJersey", reason);
            }
            store.Jerseys.Add(new JerseyRecord
            {
                Uid = shop.Uid, OwnerUid = user.UserUid, Folder = shop.Folder, ParentUid = shop.Uid, PurchasedFromStore = true,
            });
            store.Save();
            return Ok("BuyJersey", shop.Uid);
        }

        /// <summary>One home (1) and one away (2) per team; 0 clears. Marking the away jersey home moves the
        /// old home to away, as PresetsLoader.SetHAIndication shows it.</summary>
        object SetJersey(HomeAwayType request)
        {
            var user = User(request.userUid);
            if (user == null)
            {
                return Fail("SetJersey", "Unknown user");
            }
            if (request.teamId != user.TeamId)
            {
                return Fail("SetJersey", "Team " + request.teamId + " is not the user's team");
            }
            if (request.jerseyType < 0 || request.jerseyType > 2)
            {
                return Fail("SetJersey", "Unknown jersey type " + request.jerseyType);
            }
            var mine = store.Jerseys.Where(j => j.OwnerUid == user.UserUid).ToList();
            var jersey = mine.FirstOrDefault(j => j.Uid == request.jerseyUid);
            if (jersey == null)
            {
                return Fail("SetJersey", "Not the user's jersey");
            }
            if (request.jerseyType != 0)
            {
                var holder = mine.FirstOrDefault(j => j != jersey && j.JerseyType == request.jerseyType);
                if (holder != null)
                {
                    holder.JerseyType = jersey.JerseyType != request.jerseyType ? jersey.JerseyType : 0;
                }
            }
            jersey.JerseyType = request.jerseyType;
            store.Save();
            return Ok("SetJersey", jersey.Uid);
        }

        /// <summary>Credits Settings.VideoReward once per video id and user; the new balance in ContextObject.</summary>
        object MarkVideoAsWatched(MarkVideoAsWatched request)
        {
            var user = User(request.userUid);
            if (user == null)
            {
                return Fail("MarkVideoAsWatched", "Unknown user");
            }
            if (string.IsNullOrEmpty(request.videoId))
            {
                return Fail("MarkVideoAsWatched", "No video id");
            }
            if (user.WatchedVideos.Contains(request.videoId))
            {
                return Fail("MarkVideoAsWatched", "Video already watched");
            }
            user.WatchedVideos.Add(request.videoId);
            user.TokenBalance += store.Settings.VideoReward;
            store.Save();
            return Ok("MarkVideoAsWatched", user.TokenBalance.ToString());
        }
    }
}
