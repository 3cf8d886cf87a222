// Stand-in for the game's servers (the common API, the game API, the game-data (HJ) API, the messenger
// API, the cross-promotion ads API, the billing verification and the file server): one small HTTP server on 127.0.0.1 that answers from an in-memory user state and from
// ServerData.txt beside it.
//
// Requests are POST forms (urlencoded); paths don't matter: API calls are dispatched on
// the form's `f` argument, the billing verification on the file name (billing_aos_verify.php), and any other request serves a file by its name
// (resinfo.txt, appinfo.db, list.txt, the bundles; other names under /files/ or
// /img/, and any .png or .jpg, get a blank PNG: missing art is a blank placeholder).
//
// Replies are the XML-like text the client reads with HString.ParsingXml (`rc` result code first).
// The user block that UserData.FromUserDataString reads:
//   <uno>user number</uno> <uid>account id</uid> <uat>account type</uat> <ulk>login key</ulk>
//   <ugd>gold</ugd> <uit>owned items, backtick separated</uit> <uev>events whose reward was received</uev>
//   <ums>mission counts "no:count", backtick separated</ums> <ups>owned page pieces</ups>
//   <usv>save version</usv>: only in ReportGameData replies, since GetGameData loads the server's
//   game data only when the client's save version is lower than the reply's <version>.
// Billing verification answers unpaid unless BillingPaid is set (by a test).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class ServerStandIn
	{
		public class Gift
		{
			public int nGiftNo;
			public string strType = string.Empty;		// gold, item, ticket
			public string strData = string.Empty;		// amount, or item number
			public string strExtra = string.Empty;
			public string strMessage = string.Empty;
			public string strSender = string.Empty;
			public DateTime dtEnd;
		}

		public class Message
		{
			public int nMessageNo;
			public int nSendUserNo;
			public int nRecvUserNo;
			public int nType;
			public string strData = string.Empty;
			public DateTime dtSend;
		}

		public class User
		{
			public int nUserNo;
			public string strAcntID = string.Empty;
			public int nAcntType;
			public string strLoginKey = string.Empty;
			public int nGold;
			public int nTickets;
			public List<int> ltItems = new List<int>();
			public List<int> ltEvents = new List<int>();
			public Dictionary<int, int> dicMissions = new Dictionary<int, int>();
			public List<int> ltPages = new List<int>();
			public List<Gift> ltGifts = new List<Gift>();
			public Dictionary<string, int> dicCounts = new Dictionary<string, int>();	// limits: "event:no", "dice:date", ...
			public int nAttendanceDay;
			public string strLastAttendance = string.Empty;
			public int nMsgUserNo;
			public string strPushToken = string.Empty;
			public int nPushYn;
			// game data (HJ API)
			public int nSaveVersion;
			public int nHeroNum;
			public string strExtra = string.Empty;
			public string[] arrPoints = new string[] { "", "", "", "", "" };
		}

		static readonly byte[] BLANK_PNG = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR4nGP4//8/AwgzwBgAcaAL9QtmZ7cAAAAASUVORK5CYII=");

		readonly object m_lock = new object();
		HttpListener m_listener;
		Thread m_thread;
		readonly Random m_random = new Random();

		// data file
		readonly Dictionary<string, List<string[]>> m_dicRows = new Dictionary<string, List<string[]>>();
		readonly Dictionary<string, List<string>> m_dicLines = new Dictionary<string, List<string>>();
		readonly Dictionary<string, string> m_dicServer = new Dictionary<string, string>();
		byte[] m_bytesAppInfoDB = new byte[0];

		// state
		readonly List<User> m_ltUsers = new List<User>();
		readonly Dictionary<string, DateTime> m_dicCouponUsed = new Dictionary<string, DateTime>();
		readonly HashSet<string> m_setProcessedOrders = new HashSet<string>();
		readonly HashSet<string> m_setProcessedFreeCharges = new HashSet<string>();
		readonly List<Message> m_ltMessages = new List<Message>();
		int m_nNextUserNo = 1001;
		int m_nNextGiftNo = 1;
		int m_nNextMessageNo = 1;

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port; } }
		/// <summary>False: the billing verification answers unpaid. Only a test sets it.</summary>
		public bool BillingPaid { get; set; }
		/// <summary>Every request's `f` (or file name), in order.</summary>
		public List<string> Calls { get; } = new List<string>();
		/// <summary>Counts reported with reportStatistics, by name.</summary>
		public Dictionary<string, int> Statistics { get; } = new Dictionary<string, int>();
		/// <summary>The label (`t`, or `tp`) last reported with reportStatistics, by name.</summary>
		public Dictionary<string, string> StatisticLabels { get; } = new Dictionary<string, string>();
		/// <summary>Lines sent with writeLog.</summary>
		public List<string> Logs { get; } = new List<string>();
		/// <summary>Purchases reported with reportIAB: "pid`orderId".</summary>
		public List<string> ReportedPurchases { get; } = new List<string>();
		/// <summary>File names (e.g. a bundle's) that a test has dropped: they answer 404.</summary>
		public HashSet<string> DroppedFiles { get; } = new HashSet<string>();
		/// <summary>Event numbers that a test has ended: eventReward answers 103 for them.</summary>
		public HashSet<int> EndedEvents { get; } = new HashSet<int>();

		public User GetUser(int a_nUserNo)
		{
			lock(m_lock) return m_ltUsers.FirstOrDefault(u => u.nUserNo == a_nUserNo);
		}

		/// <summary>Replaces an app value of the data file (KEY=value in [app]) for the next launches.</summary>
		public void SetAppValue(string a_strKey, string a_strValue)
		{
			lock(m_lock)
			{
				List<string> lt = Lines("app");
				lt[lt.FindIndex(s => s.StartsWith(a_strKey + "="))] = a_strKey + "=" + a_strValue;
			}
		}

		#region start / stop
		public static ServerStandIn Start(int a_nPort = 0)
		{
			ServerStandIn server = new ServerStandIn();
			server.LoadDataFile();

			int nPort = a_nPort;
			if(nPort == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			server.Port = nPort;
			server.m_listener = new HttpListener();
			server.m_listener.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
			server.m_listener.Start();
			server.m_thread = new Thread(server.Run);
			server.m_thread.IsBackground = true;
			server.m_thread.Name = "GameServer";
			server.m_thread.Start();
			return server;
		}

		public void Stop()
		{
			try { m_listener.Stop(); m_listener.Close(); } catch(Exception) { }
		}

		void Run()
		{
			while(true)
			{
				HttpListenerContext ctx;
				try { ctx = m_listener.GetContext(); }
				catch(Exception) { return; }
				try { Handle(ctx); }
				catch(Exception e) { Console.Error.WriteLine("GameServer: " + e); }
			}
		}
		#endregion

		#region data file
		void LoadDataFile()
		{
			string strPath = FindDataFile();
			string strSection = string.Empty;
			foreach(string strRaw in File.ReadAllLines(strPath, Encoding.UTF8))
			{
				string strLine = strRaw.TrimEnd('\r');
				if(strLine.Trim().Length < 1 || strLine.StartsWith("#"))
					continue;
				if(strLine.StartsWith("[") && strLine.TrimEnd().EndsWith("]"))
				{
					strSection = strLine.Trim().Trim('[', ']');
					continue;
				}
				if(!m_dicLines.ContainsKey(strSection))
				{
					m_dicLines[strSection] = new List<string>();
					m_dicRows[strSection] = new List<string[]>();
				}
				m_dicLines[strSection].Add(strLine);
				m_dicRows[strSection].Add(strLine.Split('`'));
			}
			foreach(string strLine in Lines("server"))
			{
				int n = strLine.IndexOf('=');
				if(n > 0)
					m_dicServer[strLine.Substring(0, n).Trim()] = strLine.Substring(n + 1).Trim();
			}
			string strDB = Path.Combine(Path.GetDirectoryName(strPath), "appinfo.db");
			if(File.Exists(strDB))
				m_bytesAppInfoDB = File.ReadAllBytes(strDB);
		}

		static string FindDataFile()
		{
			string strLocal = Path.Combine(AppContext.BaseDirectory, "ServerData.txt");
			if(File.Exists(strLocal))
				return strLocal;
			foreach(string strStart in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for(DirectoryInfo dir = new DirectoryInfo(strStart); dir != null; dir = dir.Parent)
				{
					string strPath = Path.Combine(dir.FullName, "stubs", "GameServer", "ServerData.txt");
					if(File.Exists(strPath))
						return strPath;
				}
			}
			throw new FileNotFoundException("GameServer: ServerData.txt not found");
		}

		List<string> Lines(string a_strSection)
		{
			List<string> lt;
			return m_dicLines.TryGetValue(a_strSection, out lt) ? lt : new List<string>();
		}

		List<string[]> Rows(string a_strSection)
		{
			List<string[]> lt;
			return m_dicRows.TryGetValue(a_strSection, out lt) ? lt : new List<string[]>();
		}

		static string Col(string[] a_row, int a_n)
		{
			return a_n < a_row.Length ? a_row[a_n] : string.Empty;
		}

		int Setting(string a_strKey, int a_nDef)
		{
			string str;
			return m_dicServer.TryGetValue(a_strKey, out str) ? ToInt(str, a_nDef) : a_nDef;
		}

		int AppSetting(string a_strKey, int a_nDef)
		{
			foreach(string strLine in Lines("app"))
			{
				if(strLine.StartsWith(a_strKey + "="))
					return ToInt(strLine.Substring(a_strKey.Length + 1), a_nDef);
			}
			return a_nDef;
		}

		static int ToInt(string a_str, int a_nDef = 0)
		{
			int n;
			return int.TryParse((a_str ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : a_nDef;
		}

		/// <summary>Data-file text with the stand-in's address for [SELF], [API_URL], [CDN_URL] and [FILE_URL].</summary>
		string Self(string a_str)
		{
			return a_str.Replace("[SELF]", Url).Replace("[API_URL]", Url).Replace("[CDN_URL]", Url).Replace("[FILE_URL]", Url);
		}

		static string Tag(string a_strTag, object a_value)
		{
			return "<" + a_strTag + ">" + Convert.ToString(a_value, CultureInfo.InvariantCulture) + "</" + a_strTag + ">";
		}

		static string Today()
		{
			return DateTime.Now.ToString("yyyyMMdd");
		}
		#endregion

		#region HTTP
		class Request
		{
			public string strName = string.Empty;		// the path's last segment
			public string strPath = string.Empty;
			public Dictionary<string, string> args = new Dictionary<string, string>();

			public string Arg(string a_strKey)
			{
				string str;
				return args.TryGetValue(a_strKey, out str) ? str : string.Empty;
			}
			public int Int(string a_strKey, int a_nDef = 0)
			{
				return ToInt(Arg(a_strKey), a_nDef);
			}
			public bool Has(string a_strKey)
			{
				return args.ContainsKey(a_strKey);
			}
		}

		void Handle(HttpListenerContext a_ctx)
		{
			Request req = new Request();
			req.strPath = a_ctx.Request.Url.AbsolutePath;
			string[] arrSegs = req.strPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			req.strName = arrSegs.Length > 0 ? Uri.UnescapeDataString(arrSegs[arrSegs.Length - 1]) : string.Empty;
			ParseUrlEncoded(a_ctx.Request.Url.Query.TrimStart('?'), req.args);

			byte[] body;
			using(MemoryStream ms = new MemoryStream())
			{
				a_ctx.Request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			if(body.Length > 0)
				ParseUrlEncoded(Encoding.UTF8.GetString(body), req.args);

			int nStatus = 200;
			string strType = "text/plain; charset=utf-8";
			byte[] reply;
			lock(m_lock)
			{
				Calls.Add(req.Has("f") ? req.Arg("f") : req.strName);
				string strText = Dispatch(req, ref strType);
				if(strText != null)
					reply = Encoding.UTF8.GetBytes(strText);
				else
				{
					reply = ServeFile(req, ref strType);
					if(reply == null)
					{
						nStatus = 404;
						reply = Encoding.UTF8.GetBytes("not found");
					}
				}
			}
			a_ctx.Response.StatusCode = nStatus;
			a_ctx.Response.ContentType = strType;
			a_ctx.Response.ContentLength64 = reply.Length;
			a_ctx.Response.OutputStream.Write(reply, 0, reply.Length);
			a_ctx.Response.OutputStream.Close();
		}

		static void ParseUrlEncoded(string a_strText, Dictionary<string, string> a_args)
		{
			foreach(string strPair in a_strText.Split('&'))
			{
				if(strPair.Length < 1)
					continue;
				int n = strPair.IndexOf('=');
				string strKey = WebUtility.UrlDecode(n < 0 ? strPair : strPair.Substring(0, n));
				string strValue = n < 0 ? string.Empty : WebUtility.UrlDecode(strPair.Substring(n + 1));
				a_args[strKey] = strValue;
			}
		}

		#endregion

		#region dispatch
		/// <summary>The reply text of an API call, or null when the request asks for a file.</summary>
		string Dispatch(Request a_req, ref string a_strType)
		{
			switch(a_req.strName)
			{
				case "billing_aos_verify.php": a_strType = "application/json"; return "{\"status\":" + (BillingPaid ? 1 : 0) + "}";
			}
			if(!a_req.Has("f"))
				return null;

			switch(a_req.Arg("f"))
			{
				// common API
				case "getAppData": return GetAppData();
				case "reportStatistics": return ReportStatistics(a_req);
				case "verify_android_iab": return Tag("rc", BillingPaid ? 1 : 0);
				// game API
				case "userAppLaunch": return UserAppLaunch();
				case "login": return Login(a_req);
				case "getUserInfo": return a_req.Has("appNo") || a_req.Has("appUserNo") ? MsgGetUserInfo(a_req) : GetUserInfo(a_req);
				case "checkCoupon": return CheckCoupon(a_req);
				case "buyItem": return BuyItem(a_req);
				case "movieAdReward": return MovieAdReward(a_req);
				case "diceReward": return DiceReward(a_req);
				case "eventReward": return EventReward(a_req);
				case "reportIAB": return ReportIAB(a_req);
				case "procIAB": return ProcIAB(a_req);
				case "procFreecharge": return ProcFreeCharge(a_req);
				case "updatePushInfo": return UpdatePushInfo(a_req);
				case "writeLog": Logs.Add(a_req.Arg("tag") + ": " + a_req.Arg("text")); Console.WriteLine("GameServer log " + a_req.Arg("tag") + ": " + a_req.Arg("text")); return Tag("rc", 1);
				case "getUserGiftList": return GetUserGiftList(a_req);
				case "recvGift": return RecvGift(a_req);
				case "recvGiftAll": return RecvGiftAll(a_req);
				case "getPageList": return GetPageList();
				case "gamblePiece": return GamblePiece(a_req);
				case "selectPiece": return SelectPiece(a_req);
				// game data (HJ) API
				case "ReportGameData": return ReportGameData(a_req);
				case "GetGameData": return GetGameData(a_req);
				// messenger API
				case "getAppInfo": return Tag("rc", 1) + Tag("AppNo", Setting("MSG_APP_NO", 1)) + Tag("pkgname", a_req.Arg("pkgname"));
				case "getAvatarList": return GetAvatarList();
				case "getMessages": return GetMessages(a_req);
				case "sendMessage": return SendMessage(a_req);
				// cross-promotion ads API
				case "GetFadData": return GetAdData("fad");
				case "GetQadData": return GetAdData("qad");
			}
			return Tag("rc", 0) + Tag("msg", "unknown function");
		}
		#endregion

		#region users
		/// <summary>
		/// The user of the request's user number (uno or UserNo); null when unknown or when the
		/// request carries a login key (ulk) that is not the user's.
		/// </summary>
		User Auth(Request a_req)
		{
			int nUserNo = a_req.Has("uno") ? a_req.Int("uno") : a_req.Int("UserNo");
			User user = m_ltUsers.FirstOrDefault(u => u.nUserNo == nUserNo);
			if(user == null)
				return null;
			if(a_req.Has("ulk") && a_req.Arg("ulk") != user.strLoginKey)
				return null;
			return user;
		}

		/// <summary>The user block (without usv, see the header).</summary>
		static string UserBlock(User a_user, bool a_bSaveVersion = false)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Tag("uno", a_user.nUserNo)).Append(Tag("uid", a_user.strAcntID)).Append(Tag("uat", a_user.nAcntType));
			sb.Append(Tag("ulk", a_user.strLoginKey)).Append(Tag("ugd", a_user.nGold));
			sb.Append(Tag("uit", string.Join("`", a_user.ltItems))).Append(Tag("uev", string.Join("`", a_user.ltEvents)));
			sb.Append(Tag("ums", string.Join("`", a_user.dicMissions.Select(p => p.Key + ":" + p.Value))));
			sb.Append(Tag("ups", string.Join("`", a_user.ltPages)));
			if(a_bSaveVersion)
				sb.Append(Tag("usv", a_user.nSaveVersion));
			return sb.ToString();
		}

		static int Count(User a_user, string a_strKey)
		{
			int n;
			return a_user.dicCounts.TryGetValue(a_strKey, out n) ? n : 0;
		}

		static void AddCount(User a_user, string a_strKey)
		{
			a_user.dicCounts[a_strKey] = Count(a_user, a_strKey) + 1;
		}

		static void PlusMission(User a_user, int a_nMissionNo)
		{
			int n;
			a_user.dicMissions.TryGetValue(a_nMissionNo, out n);
			a_user.dicMissions[a_nMissionNo] = n + 1;
		}

		Gift NewGift(User a_user, string a_strType, string a_strData, string a_strExtra, string a_strMessage, string a_strSender, int a_nDays)
		{
			Gift gift = new Gift();
			gift.nGiftNo = m_nNextGiftNo++;
			gift.strType = a_strType;
			gift.strData = a_strData;
			gift.strExtra = a_strExtra;
			gift.strMessage = a_strMessage;
			gift.strSender = a_strSender;
			gift.dtEnd = DateTime.Now.AddDays(a_nDays > 0 ? a_nDays : 30);
			a_user.ltGifts.Add(gift);
			return gift;
		}

		static void GiveReward(User a_user, string a_strType, string a_strData)
		{
			int nAmount = ToInt(a_strData);
			if(a_strType == "gold")
				a_user.nGold += nAmount;
			else if(a_strType == "ticket")
				a_user.nTickets += nAmount;
			else if(a_strType == "item" && !a_user.ltItems.Contains(nAmount))
				a_user.ltItems.Add(nAmount);
		}

		static string GiftsXml(User a_user)
		{
			StringBuilder sb = new StringBuilder("<gifts>");
			foreach(Gift gift in a_user.ltGifts)
			{
				sb.Append("<gift>").Append(Tag("UserGiftNo", gift.nGiftNo)).Append(Tag("EndDt", gift.dtEnd.ToString("yyyy-MM-dd HH:mm:ss")));
				sb.Append(Tag("Message", gift.strMessage)).Append(Tag("RewardData", gift.strData)).Append(Tag("RewardExtra", gift.strExtra));
				sb.Append(Tag("RewardNo", gift.nGiftNo)).Append(Tag("RewardType", gift.strType)).Append(Tag("Sender", gift.strSender));
				sb.Append("</gift>");
			}
			return sb.Append("</gifts>").ToString();
		}
		#endregion

		#region common API
		string GetAppData()
		{
			return Tag("rc", 1) + "<AppValues>" + Tag("API_URL", Url) + Tag("CDN_URL", Url) + Tag("FILE_URL", Url) + "</AppValues>";
		}

		string ReportStatistics(Request a_req)
		{
			string strName = a_req.Has("rn") ? a_req.Arg("rn") : a_req.Arg("n");
			int n;
			Statistics.TryGetValue(strName, out n);
			Statistics[strName] = n + Math.Max(1, a_req.Int("ia", 1));
			StatisticLabels[strName] = a_req.Arg(a_req.Has("rn") ? "tp" : "t");
			return Tag("rc", 1);
		}
		#endregion

		#region game API
		string UserAppLaunch()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Tag("rc", 1)).Append("<AppValues>");
			foreach(string strLine in Lines("app"))
			{
				int n = strLine.IndexOf('=');
				if(n > 0)
					sb.Append(Tag(strLine.Substring(0, n).Trim(), strLine.Substring(n + 1).Replace("[SELF]", Url)));	// the client converts the placeholders
			}
			sb.Append("<ResItems>");
			foreach(string[] r in Rows("res"))
			{
				sb.Append("<resitem>").Append(Tag("ResNo", Col(r, 0))).Append(Tag("Category", Col(r, 1))).Append(Tag("ItemNo", Col(r, 2)));
				sb.Append(Tag("Name", Col(r, 3))).Append(Tag("ResName", Col(r, 4))).Append(Tag("Params", Self(Col(r, 5)))).Append(Tag("Extra", Self(Col(r, 6))));
				sb.Append("</resitem>");
			}
			sb.Append("</ResItems><EventItems>");
			foreach(string[] r in Rows("event"))
			{
				sb.Append("<eventitem>").Append(Tag("EventNo", Col(r, 0))).Append(Tag("Category", Col(r, 1))).Append(Tag("Type", Col(r, 2)));
				sb.Append(Tag("RewardGold", Col(r, 3))).Append(Tag("LimitType", Col(r, 4))).Append(Tag("LimitCount", Col(r, 5)));
				sb.Append(Tag("Fixed", Col(r, 6))).Append(Tag("SortOrder", Col(r, 7))).Append(Tag("Name", Col(r, 8)));
				sb.Append(Tag("IconUrl", Self(Col(r, 9)))).Append(Tag("Params", Self(Col(r, 10)))).Append(Tag("Extra", Self(Col(r, 11))));
				sb.Append("</eventitem>");
			}
			sb.Append("</EventItems><PkgItems>");
			foreach(string[] r in Rows("package"))
			{
				sb.Append("<pkgitem>").Append(Tag("ResNo", Col(r, 0))).Append(Tag("Category", Col(r, 1))).Append(Tag("Name", Col(r, 2)));
				sb.Append(Tag("Info", Col(r, 3))).Append(Tag("ResName", Col(r, 4))).Append(Tag("IabPID", Col(r, 5))).Append(Tag("IabPrice", Col(r, 6)));
				sb.Append(Tag("GoldPrice", Col(r, 7))).Append(Tag("BuyItemNo", Col(r, 8))).Append(Tag("ExpireDt", Col(r, 9)));
				sb.Append(Tag("Extra", Col(r, 10))).Append(Tag("SortOrder", Col(r, 11))).Append(Tag("PackageItems", Col(r, 12)));
				sb.Append("</pkgitem>");
			}
			sb.Append("</PkgItems></AppValues>");
			return sb.ToString();
		}

		string Login(Request a_req)
		{
			string strAcntID = a_req.Arg("ui");
			User user = strAcntID.Length > 0 ? m_ltUsers.FirstOrDefault(u => u.strAcntID == strAcntID) : null;
			if(user == null)
			{
				user = new User();
				user.nUserNo = m_nNextUserNo++;
				user.strAcntID = strAcntID;
				user.strLoginKey = Guid.NewGuid().ToString("N");
				user.nGold = Setting("START_GOLD", 0);
				user.nTickets = Setting("START_TICKETS", 0);
				foreach(string[] r in Rows("gift"))
					NewGift(user, Col(r, 0), Col(r, 1), Col(r, 2), Col(r, 3), Col(r, 4), ToInt(Col(r, 5), 30));
				m_ltUsers.Add(user);
			}
			user.nAcntType = a_req.Int("uat", user.nAcntType);

			// Attendance: the first login of a day gets the next day's reward of the cycle.
			StringBuilder sbAtt = new StringBuilder();
			int nResult = 0;
			List<string[]> ltDays = Rows("attendance");
			if(user.strLastAttendance != Today() && ltDays.Count > 0)
			{
				nResult = 1;
				user.strLastAttendance = Today();
				user.nAttendanceDay = user.nAttendanceDay % ltDays.Count + 1;
				sbAtt.Append("<att>");
				foreach(string[] r in ltDays)
					sbAtt.Append("<item>").Append(AttXml(r)).Append("</item>");
				string[] today = ltDays[user.nAttendanceDay - 1];
				GiveReward(user, Col(today, 1), Col(today, 2));
				sbAtt.Append("<AttRewardInfo>").Append(AttXml(today)).Append("</AttRewardInfo></att>");
			}
			return Tag("rc", 1) + UserBlock(user) + GiftsXml(user) + Tag("Result", nResult) + sbAtt.ToString() + Tag("attday", user.nAttendanceDay);
		}

		static string AttXml(string[] a_row)
		{
			return Tag("DayNo", Col(a_row, 0)) + Tag("RewardType", Col(a_row, 1)) + Tag("RewardData", Col(a_row, 2)) + Tag("RewardExtra", Col(a_row, 3));
		}

		string GetUserInfo(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			return Tag("rc", 1) + UserBlock(user) + GiftsXml(user);
		}

		string CheckCoupon(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 103);
			string strCode = a_req.Arg("ccd").Trim().ToUpperInvariant();
			string[] row = Rows("coupon").FirstOrDefault(r => Col(r, 0).ToUpperInvariant() == strCode);
			if(row == null)
				return Tag("rc", 100) + UserBlock(user);
			if(m_dicCouponUsed.ContainsKey(strCode))
				return Tag("rc", 101) + UserBlock(user);
			DateTime dtExpire;
			if(Col(row, 2).Length > 0 && DateTime.TryParseExact(Col(row, 2), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpire) && DateTime.Now.Date > dtExpire)
				return Tag("rc", 102) + UserBlock(user);
			m_dicCouponUsed[strCode] = DateTime.UtcNow;
			int nGold = ToInt(Col(row, 1));
			user.nGold += nGold;
			return Tag("rc", 1) + Tag("ag", nGold) + Tag("pm", Col(row, 3)) + UserBlock(user);
		}

		/// <summary>The gold price of a shop item from the data file, or -1 when it isn't sold.</summary>
		int Price(int a_nItemNo)
		{
			foreach(string[] r in Rows("price"))
			{
				string[] arrRange = Col(r, 0).Split('-');
				int nFirst = ToInt(arrRange[0], -1);
				int nLast = arrRange.Length > 1 ? ToInt(arrRange[1], -1) : nFirst;
				if(a_nItemNo >= nFirst && a_nItemNo <= nLast)
					return ToInt(Col(r, 1));
			}
			return -1;
		}

		string BuyItem(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			int nItemNo = a_req.Int("sino");
			int nPrice = Price(nItemNo);
			if(nPrice < 0)
				return Tag("rc", 103) + Tag("sino", nItemNo) + UserBlock(user);
			if(user.ltItems.Contains(nItemNo))
				return Tag("rc", 102) + Tag("sino", nItemNo) + UserBlock(user);
			if(user.nGold < nPrice)
				return Tag("rc", 101) + Tag("sino", nItemNo) + Tag("sip", nPrice) + UserBlock(user);
			user.nGold -= nPrice;
			user.ltItems.Add(nItemNo);
			return Tag("rc", 1) + Tag("sino", nItemNo) + Tag("sip", nPrice) + UserBlock(user);
		}

		string MovieAdReward(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 101);
			string strKey = "movie:" + Today();
			if(Count(user, strKey) >= AppSetting("MOVIE_AD_MAX_COUNT_PER_DAY", 5))
				return Tag("rc", 102) + UserBlock(user);
			AddCount(user, strKey);
			int nGold = AppSetting("MOVIE_AD_REWARD", 300);
			user.nGold += nGold;
			return Tag("rc", 1) + Tag("ag", nGold) + UserBlock(user);
		}

		string DiceReward(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 101);
			string strKey = "dice:" + Today();
			if(Count(user, strKey) >= AppSetting("DICE_MAX_COUNT_PER_DAY", 1))
				return Tag("rc", 102) + UserBlock(user);
			AddCount(user, strKey);
			int nPips = m_random.Next(1, 7);
			int nGold = nPips * Setting("DICE_GOLD_PER_PIP", 10);
			user.nGold += nGold;
			return Tag("rc", 1) + Tag("dice", nPips) + Tag("ag", nGold) + Tag("pm", "Dice " + nPips + ": +" + nGold + " gold") + UserBlock(user);
		}

		string EventReward(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 101);
			int nEventNo = a_req.Int("evno");
			string[] ev = Rows("event").FirstOrDefault(r => ToInt(Col(r, 0)) == nEventNo);
			if(ev == null || EndedEvents.Contains(nEventNo))
				return Tag("rc", 103) + Tag("eno", nEventNo) + UserBlock(user);
			int nLimitType = ToInt(Col(ev, 4));
			int nLimitCount = ToInt(Col(ev, 5));
			string strKey = "event:" + nEventNo + (nLimitType == 2 ? ":" + Today() : string.Empty);
			if(nLimitType > 0 && nLimitCount > 0 && Count(user, strKey) >= nLimitCount)
				return Tag("rc", 102) + Tag("eno", nEventNo) + Tag("et", nLimitType) + Tag("elc", nLimitCount) + UserBlock(user);
			if(Col(ev, 1) == "Mission")
			{
				// A mission pays once its count reaches maxcnt.
				string strParams = Col(ev, 10);
				int nMax = ToInt(Between(strParams, "maxcnt"), 1);
				int nCount;
				user.dicMissions.TryGetValue(nEventNo, out nCount);
				if(nCount < nMax)
					return Tag("rc", 104) + Tag("eno", nEventNo) + UserBlock(user);
			}
			AddCount(user, strKey);
			int nGold = ToInt(Col(ev, 3));
			user.nGold += nGold;
			if(!user.ltEvents.Contains(nEventNo))
				user.ltEvents.Add(nEventNo);
			return Tag("rc", 1) + Tag("eno", nEventNo) + Tag("ag", nGold) + UserBlock(user);
		}

		static string Between(string a_str, string a_strTag)
		{
			int nStart = a_str.IndexOf("<" + a_strTag + ">", StringComparison.Ordinal);
			if(nStart < 0)
				return string.Empty;
			nStart += a_strTag.Length + 2;
			int nEnd = a_str.IndexOf("</" + a_strTag + ">", nStart, StringComparison.Ordinal);
			return nEnd < 0 ? string.Empty : a_str.Substring(nStart, nEnd - nStart);
		}

		string ReportIAB(Request a_req)
		{
			ReportedPurchases.Add(a_req.Arg("pid") + "`" + a_req.Arg("oid"));
			return Tag("rc", 1);
		}

		/// <summary>
		/// Gives an in-app item's gold and items; only for a paid purchase (BillingPaid), once an order.
		/// </summary>
		string ProcIAB(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			string strPID = a_req.Arg("pid");
			string[] res = Rows("res").FirstOrDefault(r => Between(Col(r, 5), "PID") == strPID && strPID.Length > 0);
			if(res == null)
				return Tag("rc", 103) + UserBlock(user);
			if(!BillingPaid)
				return Tag("rc", 0) + UserBlock(user);
			string strOrder = a_req.Arg("oid");
			if(m_setProcessedOrders.Contains(strOrder))
				return Tag("rc", 102) + UserBlock(user);
			m_setProcessedOrders.Add(strOrder);
			int nGold = ToInt(Between(Col(res, 5), "GoldAmt"));
			user.nGold += nGold;
			string strShopItems = Between(Col(res, 5), "ShopItemNo");
			if(strShopItems.Length > 0 && strShopItems != "N")
			{
				foreach(string strItem in strShopItems.Split(','))
				{
					int nItem = ToInt(strItem);
					if(nItem > 0 && !user.ltItems.Contains(nItem))
						user.ltItems.Add(nItem);
				}
			}
			return Tag("rc", 1) + Tag("pid", strPID) + Tag("agamt", nGold) + Tag("pm", string.Empty) + UserBlock(user);
		}

		/// <summary>
		/// The offerwall's reward: data is "&lt;from&gt;name&lt;/from&gt;&lt;amt&gt;gold&lt;/amt&gt;..." as the
		/// free-charge plugin reports it; each data string pays once.
		/// </summary>
		string ProcFreeCharge(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			string strData = a_req.Arg("data");
			int nGold = ToInt(Between(strData, "amt"));
			if(nGold <= 0)
				return Tag("rc", 101) + UserBlock(user);
			if(m_setProcessedFreeCharges.Contains(strData))
				return Tag("rc", 102) + UserBlock(user);
			m_setProcessedFreeCharges.Add(strData);
			user.nGold += nGold;
			// The reply carries the mission count before this one: the client adds it itself (AppManager.OnReceiveFreeChargeResult).
			string strReply = Tag("rc", 1) + Tag("agamt", nGold) + Tag("from", Between(strData, "from")) + UserBlock(user);
			PlusMission(user, 15001);
			return strReply;
		}

		string UpdatePushInfo(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			user.strPushToken = a_req.Arg("ptkn");
			user.nPushYn = a_req.Int("pyn");
			return Tag("rc", 1);
		}

		string GetUserGiftList(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			user.ltGifts.RemoveAll(g => g.dtEnd < DateTime.Now);
			return Tag("rc", 1) + GiftsXml(user) + UserBlock(user);
		}

		string RecvGift(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100) + Tag("Result", 100);
			Gift gift = user.ltGifts.FirstOrDefault(g => g.nGiftNo == a_req.Int("UserGiftNo"));
			if(gift == null)
				return Tag("rc", 101) + Tag("Result", 101) + "<UserData>" + UserBlock(user) + "</UserData>";
			user.ltGifts.Remove(gift);
			GiveReward(user, gift.strType, gift.strData);
			return Tag("rc", 1) + Tag("Result", 1) + Tag("IsRandomBox", 0) + "<UserData>" + UserBlock(user) + "</UserData>";
		}

		string RecvGiftAll(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100) + Tag("Result", 100);
			if(user.ltGifts.Count < 1)
				return Tag("rc", 102) + Tag("Result", 102) + "<UserData>" + UserBlock(user) + "</UserData>";
			int nCount = user.ltGifts.Count;
			foreach(Gift gift in user.ltGifts)
				GiveReward(user, gift.strType, gift.strData);
			user.ltGifts.Clear();
			return Tag("rc", 1) + Tag("Result", 1) + Tag("cnt", nCount) + "<UserData>" + UserBlock(user) + "</UserData>";
		}

		string GetPageList()
		{
			StringBuilder sb = new StringBuilder(Tag("rc", 1));
			foreach(string[] r in Rows("page"))
			{
				sb.Append("<pageitem>").Append(Tag("PageNo", Col(r, 0))).Append(Tag("Title", Col(r, 1))).Append(Tag("Contents", Col(r, 2))).Append(Tag("RewardStr", Col(r, 3)));
				foreach(string strPiece in Col(r, 4).Split(','))
					sb.Append("<pieceItem>").Append(Tag("PagePieceNo", strPiece.Trim())).Append("</pieceItem>");
				sb.Append("</pageitem>");
			}
			return sb.ToString();
		}

		List<int> AllPieces()
		{
			List<int> lt = new List<int>();
			foreach(string[] r in Rows("page"))
				foreach(string strPiece in Col(r, 4).Split(','))
					lt.Add(ToInt(strPiece));
			return lt;
		}

		/// <summary>A ticket draws a random piece the user hasn't got (rc 2: every piece owned).</summary>
		string GamblePiece(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			List<int> ltLeft = AllPieces().Where(p => !user.ltPages.Contains(p)).ToList();
			if(ltLeft.Count < 1)
				return Tag("rc", 2) + "<UserInfo>" + UserBlock(user) + "</UserInfo>";
			if(user.nTickets < 1)
				return Tag("rc", 101) + UserBlock(user);
			user.nTickets--;
			int nPiece = ltLeft[m_random.Next(ltLeft.Count)];
			user.ltPages.Add(nPiece);
			PlusMission(user, 15006);
			return Tag("rc", 1) + Tag("piece", nPiece) + "<UserInfo>" + UserBlock(user) + "</UserInfo>";
		}

		string SelectPiece(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			int nPiece = a_req.Int("PagePieceNo");
			if(!AllPieces().Contains(nPiece))
				return Tag("rc", 103) + UserBlock(user);
			if(user.ltPages.Contains(nPiece))
				return Tag("rc", 102) + UserBlock(user);
			if(user.nTickets < 1)
				return Tag("rc", 101) + UserBlock(user);
			user.nTickets--;
			user.ltPages.Add(nPiece);
			return Tag("rc", 1) + Tag("piece", nPiece) + "<UserInfo>" + UserBlock(user) + "</UserInfo>";
		}
		#endregion

		#region game data (HJ) API
		/// <summary>Saves the game data unless the client's save version is older than the server's (102).</summary>
		string ReportGameData(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			if(a_req.Int("version") < user.nSaveVersion)
				return Tag("rc", 102) + Tag("version", user.nSaveVersion) + UserBlock(user);
			user.nHeroNum = a_req.Int("heronum");
			for(int i = 0; i < user.arrPoints.Length; i++)
				user.arrPoints[i] = a_req.Arg("point" + (i + 1));
			user.strExtra = a_req.Arg("extra");
			user.nSaveVersion = user.nSaveVersion + 1;
			return Tag("rc", 1) + Tag("version", user.nSaveVersion) + UserBlock(user, true);
		}

		/// <summary>The game data that ReportGameData saved, with its save version.</summary>
		string GetGameData(Request a_req)
		{
			User user = Auth(a_req);
			if(user == null)
				return Tag("rc", 100);
			StringBuilder sb = new StringBuilder(Tag("rc", 1) + Tag("version", user.nSaveVersion) + Tag("cn", user.nHeroNum) + Tag("extra", user.strExtra));
			for(int i = 0; i < user.arrPoints.Length; i++)
				sb.Append(Tag("lp" + (i + 1), user.arrPoints[i]));
			return sb.Append(UserBlock(user)).ToString();
		}

		#endregion

		#region messenger API
		string GetAvatarList()
		{
			StringBuilder sb = new StringBuilder(Tag("rc", 1));
			foreach(string[] r in Rows("avatar"))
			{
				sb.Append("<avatar>").Append(Tag("AvatarNo", Col(r, 0))).Append(Tag("Name", Col(r, 1))).Append(Tag("cond", Col(r, 2)));
				sb.Append(Tag("ver", Col(r, 3))).Append(Tag("Active", Col(r, 4))).Append(Tag("Comment", Col(r, 5))).Append(Tag("ProfileUrl", Self(Col(r, 6))));
				sb.Append("</avatar>");
			}
			return sb.ToString();
		}

		/// <summary>The messenger user of a game user (made on first ask, with each avatar's first message).</summary>
		string MsgGetUserInfo(Request a_req)
		{
			User user = m_ltUsers.FirstOrDefault(u => u.nUserNo == a_req.Int("appUserNo"));
			if(user == null)
				return Tag("rc", 100);
			if(user.nMsgUserNo == 0)
			{
				user.nMsgUserNo = 100000 + user.nUserNo;
				foreach(string[] r in Rows("avatar"))
					AddMessage(ToInt(Col(r, 0)), user.nMsgUserNo, ToInt(Col(r, 8)), Col(r, 7));
			}
			return Tag("rc", 1) + Tag("UserNo", user.nMsgUserNo) + Tag("AppUserNo", user.nUserNo);
		}

		Message AddMessage(int a_nSend, int a_nRecv, int a_nType, string a_strData)
		{
			Message msg = new Message();
			msg.nMessageNo = m_nNextMessageNo++;
			msg.nSendUserNo = a_nSend;
			msg.nRecvUserNo = a_nRecv;
			msg.nType = a_nType;
			msg.strData = a_strData;
			msg.dtSend = DateTime.Now;
			m_ltMessages.Add(msg);
			return msg;
		}

		string GetMessages(Request a_req)
		{
			int nUser = a_req.Int("recvUserNo");
			int nLast = a_req.Int("lastDispatchMsgNo");
			StringBuilder sb = new StringBuilder(Tag("rc", 1));
			foreach(Message msg in m_ltMessages)
			{
				if((msg.nRecvUserNo != nUser && msg.nSendUserNo != nUser) || msg.nMessageNo <= nLast)
					continue;
				sb.Append("<message>").Append(Tag("MessageNo", msg.nMessageNo)).Append(Tag("SendUserNo", msg.nSendUserNo)).Append(Tag("RecvUserNo", msg.nRecvUserNo));
				sb.Append(Tag("Type", msg.nType)).Append(Tag("Data", msg.strData)).Append(Tag("SendDt", msg.dtSend.ToString("yyyy-MM-dd HH:mm:ss")));
				sb.Append("</message>");
			}
			return sb.ToString();
		}

		string SendMessage(Request a_req)
		{
			if(a_req.Int("sendUserNo") == 0 || a_req.Int("recvUserNo") == 0)
				return Tag("rc", 100);
			Message msg = AddMessage(a_req.Int("sendUserNo"), a_req.Int("recvUserNo"), a_req.Int("type"), a_req.Arg("data"));
			return Tag("rc", 1) + Tag("MessageNo", msg.nMessageNo);
		}
		#endregion

		#region cross-promotion ads API
		string GetAdData(string a_strSection)
		{
			StringBuilder sb = new StringBuilder();
			foreach(string[] r in Rows(a_strSection))
			{
				sb.Append("<result>").Append(Tag("rc", 1)).Append(Tag("no", Col(r, 0))).Append(Tag("name", Col(r, 1)));
				sb.Append(Tag("actAnd", Col(r, 2))).Append(Tag("actIos", Col(r, 3))).Append(Tag("imgUrl", Self(Col(r, 4))));
				sb.Append(Tag("andUrl", Col(r, 5))).Append(Tag("iosUrl", Col(r, 6))).Append(Tag("reg", "2020-01-01"));
				sb.Append("</result>");
			}
			return sb.Length > 0 ? sb.ToString() : "<result>" + Tag("rc", 0) + "</result>";
		}
		#endregion

		#region files
		byte[] ServeFile(Request a_req, ref string a_strType)
		{
			string strName = a_req.strName;
			if(DroppedFiles.Contains(strName))
				return null;
			if(strName == "resinfo.txt")
				return Encoding.UTF8.GetBytes(string.Join("\n", Lines("resinfo").Select(Self)) + "\n");
			if(strName == "appinfo.db")
			{
				a_strType = "application/octet-stream";
				return m_bytesAppInfoDB;
			}
			if(strName == "list.txt")
				return Encoding.UTF8.GetBytes(string.Join("\n", Rows("bundle").Select(r => Col(r, 0) + "`" + BundleBytes(r).Length)) + "\n");
			string[] bundle = Rows("bundle").FirstOrDefault(r => Col(r, 0) == strName);
			if(bundle != null)
				return BundleBytes(bundle);
			if(a_req.strPath.StartsWith("/files/") || a_req.strPath.StartsWith("/img/") || strName.EndsWith(".png") || strName.EndsWith(".jpg"))
			{
				a_strType = "image/png";
				return BLANK_PNG;
			}
			return null;
		}

		static byte[] BundleBytes(string[] a_row)
		{
			return Encoding.UTF8.GetBytes(string.Join("\n", Col(a_row, 1).Split(',').Select(s => s.Trim())) + "\n");
		}
		#endregion
	}
}
