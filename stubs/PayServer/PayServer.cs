// Stand-in for the vendor's pay server (https://pay.payportal.example/appPay/api/…) and for WeChat's token endpoint
// (https://api.weixin.qq.com/sns/oauth2/access_token), written from NationUserAccount's calls. It is a billing stand-in:
// every order stays unpaid and no user is VIP, unless a test's own call to MarkPaid pays an order.
// Start: dotnet run --project stubs/PayServer -- http://127.0.0.1:5080/ PACKAGE_NAME AUTH_KEY
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace EasyPay.PayServer
{
    public class PayServer : IDisposable
    {
        class User
        {
            public string UserId;
            public DateTime? Expire;
        }

        class Order
        {
            public User User;
            public int VipType;
            public string Price;
        }

        readonly HttpListener listener = new HttpListener();
        readonly string packageName;
        readonly string key;
        readonly string weChatAppId;
        readonly string weChatSecret;
        readonly JsonNode prices = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "prices.json")));
        // a user under the server's userId, and under "ALI:" or "WX:" and the id that Alipay or WeChat gave
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();

        public string Prefix { get; }

        public PayServer(string prefix, string packageName, string key, string weChatAppId = "WECHAT_APP_ID", string weChatSecret = "WECHAT_APP_SECRET")
        {
            Prefix = prefix;
            this.packageName = packageName;
            this.key = key;
            this.weChatAppId = weChatAppId;
            this.weChatSecret = weChatSecret;
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        public static async Task Main(string[] args)
        {
            using (new PayServer(args[0], args[1], args[2]))
            {
                Console.WriteLine($"Pay server stand-in listening on {args[0]}");
                await Task.Delay(-1);
            }
        }

        /// <summary>
        /// The payment of an order, which makes its user VIP until the expiry its vipType gives.
        /// </summary>
        public void MarkPaid(string outTradeId)
        {
            lock (users)
            {
                var order = orders[outTradeId];
                var now = DateTime.Now;
                switch (order.VipType)
                {
                    case 7: order.User.Expire = now.AddDays(7); break;
                    case 1: order.User.Expire = now.AddMonths(1); break;
                    case 3: order.User.Expire = now.AddMonths(3); break;
                    case 12: order.User.Expire = now.AddYears(1); break;
                    case 13: order.User.Expire = DateTime.MaxValue; break;
                    default: throw new ArgumentException($"vipType {order.VipType}");
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                using (var response = context.Response)
                {
                    object answer;
                    try
                    {
                        lock (users)
                        {
                            answer = Answer(context.Request);
                        }
                    }
                    catch (Exception e)
                    {
                        answer = Refuse(e.Message);
                    }
                    if (answer == null)
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    var bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
                    response.ContentType = "application/json";
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        object Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            // Ignores grant_type, which WeChat's token endpoint requires to be authorization_code.
            if (request.HttpMethod == "GET" && path == "/sns/oauth2/access_token")
                return AccessToken(request.QueryString["appid"], request.QueryString["secret"], request.QueryString["code"]);
            if (request.HttpMethod != "POST")
                return null;
            JsonNode body;
            using (var reader = new StreamReader(request.InputStream))
            {
                body = JsonNode.Parse(reader.ReadToEnd());
            }
            if (!IsSigned(body))
                return Refuse("sign error");
            switch (path)
            {
                case "/appPay/api/pay/price/getPrice":
                    return Wrap(prices);
                case "/appPay/api/user/info/threePartiesLogin":
                    return ThreePartiesLogin(Text(body, "loginPlatform"), Text(body, "aliUserId"), Text(body, "openId"));
                case "/appPay/api/user/info/tokenLogin":
                    var token = Text(body, "accessToken");
                    return token != null && tokens.TryGetValue(token, out var user) ? UserAnswer(user, token) : Refuse("token error");
                case "/appPay/api/weixin/order/getQrCode":
                    return PlaceOrder(body, "weixin", Text(body, "total_fee"));
                case "/appPay/api/alipay/order/getQrCode":
                    return PlaceOrder(body, "alipay", Text(body, "total_amount"));
                default:
                    return null;
            }
        }

        bool IsSigned(JsonNode body)
        {
            var source = "noncestr=" + Text(body, "noncestr") + "&timestamp=" + Text(body, "timestamp") + "&key=" + key;
            var sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(source)));
            return Text(body, "sign") == sign && Text(body, "packageName") == packageName;
        }

        object ThreePartiesLogin(string loginPlatform, string aliUserId, string openId)
        {
            var id = loginPlatform == "ALI" ? aliUserId : loginPlatform == "WX" ? openId : null;
            if (string.IsNullOrEmpty(id))
                return Refuse("no user id");
            if (!users.TryGetValue(loginPlatform + ":" + id, out var user))
            {
                user = new User() { UserId = NewId() };
                users[user.UserId] = user;
                users[loginPlatform + ":" + id] = user;
            }
            var token = NewId();
            tokens[token] = user;
            return UserAnswer(user, token);
        }

        object PlaceOrder(JsonNode body, string payType, string price)
        {
            var name = Text(body, "userId") ?? "";
            var user = new[] { name, "ALI:" + name, "WX:" + name }.Where(users.ContainsKey).Select(v => users[v]).FirstOrDefault();
            if (user == null)
                return Refuse("unknown user");
            var outTradeId = NewId();
            orders[outTradeId] = new Order() { User = user, Price = price, VipType = (int)body["vipType"] };
            var paymentURL = Prefix + "pay/" + payType + "/" + outTradeId;
            if (payType == "weixin")
                return Wrap(new { outTradeId, code_url = paymentURL, trade_type = "NATIVE" });
            return Wrap(new { outTradeId, qr_code = paymentURL });
        }

        /// <summary>
        /// WeChat gives an openid fixed for each user and app, unrelated to the code, whereas here
        /// the openid is derived from the code.
        /// </summary>
        object AccessToken(string appId, string secret, string code)
        {
            // A wrong appid or secret also gets 40029 here, where WeChat reports distinct errors
            // for those. The same code is also accepted again, while a WeChat code works only
            // once.
            if (appId != weChatAppId || secret != weChatSecret || string.IsNullOrEmpty(code))
                return new { errcode = 40029, errmsg = "invalid code" };
            // the WeChat user who scanned: one openid for each code
            return new { access_token = NewId(), expires_in = 7200, refresh_token = NewId(), openid = "wx-" + code, scope = "snsapi_login" };
        }

        object UserAnswer(User user, string token)
        {
            var isR = user.Expire > DateTime.Now;
            var timeExpire = user.Expire?.ToString("yyyy-MM-dd HH:mm:ss");
            return new { succ = true, statusCode = 200, msg = "ok", data = new { userId = user.UserId, isR, timeExpire, accessToken = token }, time = Time() };
        }

        static object Wrap(object data)
        {
            return new { succ = true, statusCode = 200, data, time = Time() };
        }

        static object Refuse(string msg)
        {
            return new { succ = false, statusCode = 400, msg, time = Time() };
        }

        static string Text(JsonNode body, string name)
        {
            return body[name]?.GetValue<string>();
        }

        static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        static long Time()
        {
            return DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }
    }
}
