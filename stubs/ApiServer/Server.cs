// Stand-in for the game's web API (not the game's server): accounts and sessions in memory, form-encoded HTTP POSTs answered with JSON.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class Account
    {
        public string email, emailOld, password, type = "regular", sex = "", firstname = "", lastname = "", dob = "";
        public string street = "", zip = "", city = "";
        public int country;
        public bool newsletter, complemented, confirmed, privacy, terms;
        public List<JObject> scores = new List<JObject>(), feedbacks = new List<JObject>();
    }

    public class Server
    {
        public const int MinPasswordLength = 6;

        private readonly List<Account> accounts = new List<Account>();
        private readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        private HttpListener listener;

        public int Port { get; private set; }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var path = context.Request.Url.AbsolutePath.Trim('/');
                string form;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    form = reader.ReadToEnd();
                }
                JObject answer;
                lock (accounts)
                {
                    answer = Answer(path.EndsWith(".php") ? path.Substring(0, path.Length - 4) : path, HttpUtility.ParseQueryString(form));
                }
                context.Response.StatusCode = answer == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                var body = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToString(Newtonsoft.Json.Formatting.None));
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private JObject Answer(string action, NameValueCollection query)
        {
            string Get(string key) => query[key] ?? "";
            sessions.TryGetValue(Get("sid"), out var session);
            switch (action)
            {
                case "CreateAccount":
                    return Child("login", CreateAccount(Get("email"), Get("password")));
                case "Login":
                    return Child("login", Login(Get("email"), Get("password")));
                case "PasswordForgotten":
                    var email = Get("email");
                    return Error("passwordforgotten", accounts.Any(a => a.email == email && a.emailOld != null) ? 2
                        : Find(email) == null ? 1 : 0);
                case "ChangeEmail":
                    return Child("changeemail", ChangeEmail(session, Get("email_new"), Get("password")));
                case "ChangePassword":
                    return Error("changepassword", session == null ? 3 : session.password != Get("password") ? 2
                        : Get("password_new").Length < MinPasswordLength ? 1 : SetPassword(session, Get("password_new")));
                case "UpdateProfile":
                    if (session != null)
                    {
                        session.sex = Get("sex");
                        session.firstname = Get("firstname");
                        session.lastname = Get("lastname");
                        session.dob = Get("dob");
                        session.street = Get("street");
                        session.zip = Get("zip");
                        session.city = Get("city");
                        int.TryParse(Get("country"), out session.country);
                        session.newsletter = Get("newsletter") == "1";
                        session.complemented |= Get("complemented") == "1";
                    }
                    return Error("updateprofile", session == null ? 1 : 0);
                case "AgreeTerms":
                    if (session != null)
                    {
                        session.privacy |= Get("privacy") == "1";
                        session.terms |= Get("terms") == "1";
                    }
                    return Error("agreeterms", session == null ? 1 : 0);
                case "SaveScore":
                case "SaveFeedback":
                    (action == "SaveScore" ? session?.scores : session?.feedbacks)?.Add(
                        JObject.FromObject(query.AllKeys.ToDictionary(k => k, k => query[k])));
                    return Error(action.ToLowerInvariant(), session == null ? 1 : 0);
                default:
                    return null;
            }
        }

        public Account AddAccount(string email, string password, bool agreed)
        {
            var account = new Account { email = email, password = password, privacy = agreed, terms = agreed };
            lock (accounts)
            {
                accounts.Add(account);
            }
            return account;
        }

        public Account Find(string email)
        {
            lock (accounts)
            {
                return accounts.FirstOrDefault(a => a.email == email || a.emailOld == email);
            }
        }

        private JObject CreateAccount(string email, string password)
        {
            if (email == "" || password == "")
                return Code(1);
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Code(2);
            if (password.Length < MinPasswordLength)
                return Code(3);
            if (Find(email) != null)
                return Code(4);
            return Session(AddAccount(email, password, true));
        }

        private JObject Login(string email, string password)
        {
            if (email == "" || password == "")
                return Code(1);
            var account = Find(email);
            return account == null || account.password != password ? Code(2) : Session(account);
        }

        private JObject ChangeEmail(Account account, string emailNew, string password)
        {
            if (account == null)
                return Code(4);
            if (password.Length < MinPasswordLength)
                return Code(2);
            if (account.password != password)
                return Code(3);
            if (Find(emailNew) != null)
                return Code(1);
            account.emailOld = account.emailOld ?? account.email;
            account.email = emailNew;
            account.confirmed = false;
            var answer = Code(0);
            answer["email_old"] = account.emailOld;
            return answer;
        }

        private int SetPassword(Account account, string password)
        {
            account.password = password;
            return 0;
        }

        private JObject Session(Account account)
        {
            var sid = Guid.NewGuid().ToString("N");
            sessions[sid] = account;
            var a = account;
            return new JObject
            {
                ["error"] = 0, ["sid"] = sid, ["type"] = a.type, ["email"] = a.email, ["firstname"] = a.firstname,
                ["lastname"] = a.lastname, ["sex"] = a.sex, ["dob"] = a.dob, ["street"] = a.street, ["zip"] = a.zip,
                ["city"] = a.city, ["country"] = a.country, ["newsletter"] = a.newsletter ? 1 : 0,
                ["complemented"] = a.complemented ? 1 : 0, ["confirmed"] = a.confirmed ? 1 : 0, ["privacy"] = a.privacy ? 1 : 0,
                ["terms"] = a.terms ? 1 : 0
            };
        }

        private static JObject Code(int error)
        {
            return new JObject { ["error"] = error };
        }

        private static JObject Child(string child, JObject content)
        {
            return new JObject { [child] = content };
        }

        private static JObject Error(string child, int error)
        {
            return Child(child, Code(error));
        }
    }
}
