namespace FenneNex.live.liveClassService
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;
	using System.Windows;

	/// <summary>
	/// Keeps the roster, online state and check-in state. Check-in uses four parallel lists indexed
	/// alike (signUserIdList, signNickNameList, signOnlineList, signStatusList). Status 0 means not
	/// yet signed, 1 means signed and 2 means missed. signnickNameUserDic maps a userId to "Signed"
	/// or "unSigned", and it is what gets saved to disk.
	/// </summary>
	public class MemberService
	{
		private LiveClass liveClass;

		private string serverUrl = "";

		private volatile int lockAllGet;

		private List<int> signStatusList = new List<int>();

		private List<int> signOnlineList = new List<int>();

		private List<string> signNickNameList = new List<string>();

		private List<string> signUserIdList = new List<string>();

		public Dictionary<string, string> signnickNameUserDic = new Dictionary<string, string>();

		public MemberService(LiveClass _liveClass)
		{
			this.liveClass = _liveClass;
			this.serverUrl = this.liveClass.appConfig.ZBfwUrl;
			try
			{
				// Builds the same unpadded date prefix used by saveSignRecord and readSignRecord.
				// Any signRec.txt file in the working directory whose name lacks it is deleted, so
				// only today's records remain. Failures are ignored so startup continues.
				string str = string.Concat(new object[]
				{
					DateTime.Now.Year,
					"_",
					DateTime.Now.Month,
					"_",
					DateTime.Now.Day
				});
				string currentDirectory = Environment.CurrentDirectory;
				string[] files = Directory.GetFiles(currentDirectory);
				foreach (string text in files)
				{
					if (text.EndsWith("signRec.txt") && !text.Contains(str))
					{
						File.Delete(text);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Loads the teacher, course and status for this lesson. Returns 1 when the status is
		/// neither 1 nor 2, after setting closeLevel to 5 and showing a dialog. Otherwise returns
		/// 0, including on a non-200 response, where nothing is set.
		/// </summary>
		public int getClassTime()
		{
			if (this.liveClass.roleType == RoleType.smallStudent || this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeAssistant || this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.largeStudent)
			{
				// Restores today's check-in state before the lesson loads, so a restart keeps who
				// has already signed.
				this.readSignRecord();
				EOResponse eOResponse = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZBKCIUrl + "/wxs/" + this.liveClass.schoolId + "/live/classtimes/" + this.liveClass.classTimeId);
				if (eOResponse.Status == 200)
				{
					JObject jObject = JObject.Parse(eOResponse.Content);
					int num = (int)jObject["teacher"]["id"];
					string text = (string)jObject["teacher"]["name"];
					// Falls back to the account when the teacher has no name.
					if (text == null)
					{
						text = (string)jObject["teacher"]["account"];
					}
					int num2 = (int)jObject["liveCourse"]["id"];
					int num3 = (int)jObject["liveClassTimeStatus"]["code"];
					// Status 1 maps to class status 0 and status 2 to 1. Only teachers push it to
					// the main window.
					if (num3 == 1)
					{
						if (this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeTeacher)
						{
							MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
							mainWindow.mainService.setClassStatus(0);
						}
						this.liveClass.serviceClassStatus = 0;
					}
					else if (num3 == 2)
					{
						if (this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeTeacher)
						{
							MainWindow mainWindow2 = (MainWindow)Application.Current.MainWindow;
							mainWindow2.mainService.setClassStatus(1);
						}
						this.liveClass.serviceClassStatus = 1;
					}
					else
					{
						this.liveClass.closeLevel = 5;
						LogUtil.LogOut(" getClassTime  " + DateTime.Now);
						new MessageWindowOK("当前课次已经结束！").ShowDialog();
						return 1;
					}
					this.liveClass.roomTeacherUserId = string.Concat(num);
					this.liveClass.liveService.setTeacherUserId(this.liveClass.roomTeacherUserId);
					this.liveClass.roomTeacherNickName = text;
					this.liveClass.courseId = num2;
					if (this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeTeacher)
					{
						this.liveClass.selfNickName = text;
					}
					// The assistant is optional. A failed read leaves roomAssistantUserId
					// unchanged.
					if (jObject["assistantTeacher"] != null)
					{
						try
						{
							this.liveClass.roomAssistantUserId = (string)jObject["assistantTeacher"]["id"];
						}
						catch (Exception)
						{
						}
					}
					if (this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.largeAssistant)
					{
						string text2 = (string)jObject["assistantTeacher"]["name"];
						this.liveClass.selfNickName = text2;
					}
				}
			}
			else
			{
				// Every other role goes to the one-to-one endpoint, whose fields are named
				// differently.
				EOResponse eOResponse2 = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.YvyUrl + "/wxs/" + this.liveClass.schoolId + "/onevone/classtimes/" + this.liveClass.classTimeId);
				if (eOResponse2.Status == 200)
				{
					JObject jObject2 = JObject.Parse(eOResponse2.Content);
					int num4 = (int)jObject2["oneVOneTeacher"]["id"];
					string text3 = (string)jObject2["oneVOneTeacher"]["name"];
					int num5 = (int)jObject2["status"]["code"];
					if (num5 == 1)
					{
						if (this.liveClass.roleType == RoleType.otoTeacher)
						{
							MainWindow mainWindow3 = (MainWindow)Application.Current.MainWindow;
							mainWindow3.mainService.setClassStatus(0);
						}
						this.liveClass.serviceClassStatus = 0;
					}
					else if (num5 == 2)
					{
						if (this.liveClass.roleType == RoleType.otoTeacher)
						{
							MainWindow mainWindow4 = (MainWindow)Application.Current.MainWindow;
							mainWindow4.mainService.setClassStatus(1);
						}
						this.liveClass.serviceClassStatus = 1;
					}
					else
					{
						this.liveClass.closeLevel = 5;
						LogUtil.LogOut(" getClassTime  " + DateTime.Now);
						new MessageWindowOK("当前课次已经结束！").ShowDialog();
						return 1;
					}
					this.liveClass.roomTeacherUserId = string.Concat(num4);
					this.liveClass.roomTeacherNickName = text3;
					int num6 = (int)jObject2["oneVOneStudent"]["userId"];
					string text4 = (string)jObject2["oneVOneStudent"]["name"];
					this.liveClass.nickNameList.Add(text4);
					if (this.liveClass.roleType == RoleType.otoTeacher)
					{
						this.liveClass.selfNickName = text3;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// A status-only check using the same rule as getClassTime: returns 1 when the status is
		/// neither 1 nor 2, without a dialog.
		/// </summary>
		public int getClassTimeClosed()
		{
			if (this.liveClass.roleType == RoleType.smallStudent || this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeAssistant || this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.largeStudent)
			{
				EOResponse eOResponse = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZBKCIUrl + "/wxs/" + this.liveClass.schoolId + "/live/classtimes/" + this.liveClass.classTimeId);
				if (eOResponse.Status == 200)
				{
					int num = (int)JObject.Parse(eOResponse.Content)["liveClassTimeStatus"]["code"];
					if (num != 1 && num != 2)
					{
						this.liveClass.closeLevel = 5;
						return 1;
					}
				}
			}
			else
			{
				EOResponse eOResponse2 = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.YvyUrl + "/wxs/" + this.liveClass.schoolId + "/onevone/classtimes/" + this.liveClass.classTimeId);
				if (eOResponse2.Status == 200)
				{
					int num2 = (int)JObject.Parse(eOResponse2.Content)["status"]["code"];
					if (num2 != 1 && num2 != 2)
					{
						return 1;
					}
				}
			}
			return 0;
		}

		public void getClassStudents()
		{
			if (this.liveClass.roleType == RoleType.smallStudent || this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.smallTeacher)
			{
				// Small classes have six seats, so a single page of size 6 is fetched.
				EOResponse eOResponse = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=0&pagesize=6");
				if (eOResponse.Status == 200)
				{
					this.liveClass.nickNameUserDic.Clear();
					JObject jObject = JObject.Parse(eOResponse.Content);
					IList<JToken> list = (IList<JToken>)jObject["content"];
					for (int i = 0; i < list.Count; i++)
					{
						string text = (string)list[i]["name"];
						long num = (long)list[i]["userId"];
						if (this.liveClass.nickNameUserDic.ContainsKey(string.Format("{0}", num)))
						{
							continue;
						}
						this.liveClass.nickNameList.Add(text);
						this.liveClass.nickNameUserDic.Add(string.Format("{0}", num), text);
						this.liveClass.userIdList.Add(string.Format("{0}", num));
					}
					// Pads to six entries with placeholder names under two-digit keys. With 4
					// students, keys "04" and "05" are added.
					for (int j = this.liveClass.userIdList.Count; j < 6; j++)
					{
						this.liveClass.nickNameList.Add("学生");
						this.liveClass.nickNameUserDic.Add(string.Format("{0:00}", j), "学生");
						this.liveClass.userIdList.Add(string.Format("{0:00}", j));
					}
				}
				// When nothing was loaded, for example after a failed request, adds six
				// placeholders keyed 10000000 to 10000005.
				if (this.liveClass.nickNameList.Count == 0)
				{
					for (int k = 0; k < 6; k++)
					{
						this.liveClass.nickNameList.Add("学生");
						this.liveClass.nickNameUserDic.Add(string.Format("{0}", 10000000 + k), "学生");
						this.liveClass.userIdList.Add(string.Format("{0}", 10000000 + k));
					}
				}
			}
			if (this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.largeAssistant)
			{
				this.liveClass.nickNameList.Clear();
				// Fetches up to 100 pages of 100, so at most 10000 students, and stops at the
				// first empty page. A non-200 page is passed over and the next one is tried.
				for (int l = 0; l < 100; l++)
				{
					int num2 = l;
					EOResponse eOResponse2 = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=" + num2 + "&pagesize=100");
					if (eOResponse2.Status == 200)
					{
						JObject jObject2 = JObject.Parse(eOResponse2.Content);
						IList<JToken> list2 = (IList<JToken>)jObject2["content"];
						if (list2.Count == 0)
						{
							break;
						}
						for (int m = 0; m < list2.Count; m++)
						{
							string text2 = (string)list2[m]["name"];
							long num3 = (long)list2[m]["userId"];
							// Skips ids already in nickNameUserDic, so each student is added to
							// the three collections only once.
							if (this.liveClass.nickNameUserDic.ContainsKey(string.Format("{0}", num3)))
							{
								continue;
							}
							this.liveClass.nickNameList.Add(text2);
							this.liveClass.nickNameUserDic.Add(string.Format("{0}", num3), text2);
							this.liveClass.userIdList.Add(string.Format("{0}", num3));
						}
					}
				}
			}
		}

		/// <summary>
		/// Unknown ids come back unchanged. Callers compare the result with the id to tell whether
		/// a user is on the roster.
		/// </summary>
		public string transNickName(string userId)
		{
			if (this.liveClass.nickNameUserDic.ContainsKey(userId))
			{
				return this.liveClass.nickNameUserDic[userId];
			}
			return userId;
		}

		public void showAllMember()
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (string item in this.liveClass.userIdList)
			{
				list2.Add(item);
			}
			for (int i = 0; i < list2.Count; i++)
			{
				string item2 = this.transNickName(list2[i]);
				list.Add(item2);
			}
			string text = string.Join(",", list.ToArray());
			string text2 = string.Join(",", list2.ToArray());
			// JsonConvert.ToString produces quoted, escaped JS string literals, so quotes or
			// backslashes in names can't break the script.
			EOBrowser.wrapEvalScript(this.liveClass.memberWindow.webViewOuter, "window.addMemberAll(" + JsonConvert.ToString(text) + "," + JsonConvert.ToString(text2) + ")");
		}

		public void updateLargeMemberList()
		{
			if (this.liveClass.memberWindow.Visibility == Visibility.Visible)
			{
				// lockAllGet is 1 while updateAllLargeMemberList builds a new roster on another
				// task. Returning here leaves the split to a later call, on the new roster.
				if (this.lockAllGet == 1)
				{
					return;
				}
				List<string> avtiveNickNameList = new List<string>();
				List<string> avtiveUserIdList = new List<string>();
				List<string> offNickNameList = new List<string>();
				List<string> offUserIdList = new List<string>();
				// Every roster member starts as offline, and each one found online is removed.
				foreach (string item in this.liveClass.userIdList)
				{
					offUserIdList.Add(item);
				}
				// Runs off the UI thread and pages through up to 200 pages of 50 room members.
				new Task(delegate
				{
					for (int j = 0; j < 200; j++)
					{
						EOResponse eOResponse = this.liveClass.eoBrowser.Get(this.serverUrl + "/mstliveclassroom/room/member/" + this.liveClass.currentRoomNum + "?pageNum=" + j + "&pageSize=50");
						// Unlike the roster paging, a failed page ends this scan.
						if (eOResponse.Status != 200)
						{
							break;
						}
						if (eOResponse.Content == "[]")
						{
							break;
						}
						IList<JToken> list = JArray.Parse(eOResponse.Content);
						if (list.Count == 0)
						{
							break;
						}
						for (int k = 0; k < list.Count; k++)
						{
							long num6 = (long)list[k]["userId"];
							string text = string.Concat(num6);
							int num2 = (int)list[k]["role"];
							string text2 = (string)list[k]["status"];
							// Counts only members whose role isn't 1, whose status is "Online" and
							// who aren't the assistant.
							if (num2 == 1 || !(text2 == "Online") || !(this.liveClass.roomAssistantUserId != text))
							{
								continue;
							}
							string str = this.transNickName(text);
							// Online users who are not on the roster are left out.
							if (str == text)
							{
								continue;
							}
							bool flag = false;
							for (int l = 0; l < avtiveUserIdList.Count; l++)
							{
								if (avtiveUserIdList[l] == text)
								{
									flag = true;
								}
							}
							if (!flag)
							{
								avtiveNickNameList.Add(this.transNickName(text));
								avtiveUserIdList.Add(text);
								offUserIdList.Remove(text);
							}
						}
					}
					string text3 = string.Join(",", avtiveNickNameList.ToArray());
					string text4 = string.Join(",", avtiveUserIdList.ToArray());
					EOBrowser.wrapEvalScript(this.liveClass.memberWindow.webViewOuter, "window.addMemberOnline(" + JsonConvert.ToString(text3) + "," + JsonConvert.ToString(text4) + ")");
					for (int m = 0; m < offUserIdList.Count; m++)
					{
						string item2 = this.transNickName(offUserIdList[m]);
						offNickNameList.Add(item2);
					}
					text3 = string.Join(",", offNickNameList.ToArray());
					text4 = string.Join(",", offUserIdList.ToArray());
					EOBrowser.wrapEvalScript(this.liveClass.memberWindow.webViewOuter, "window.addMemberAll(" + JsonConvert.ToString(text3) + "," + JsonConvert.ToString(text4) + ")");
				}).Start();
			}
		}

		public void updateAllLargeMemberList(int timerCount)
		{
			// A timerCount of 0 forces the first load even while the window is hidden.
			if (this.liveClass.memberWindow.Visibility == Visibility.Visible || timerCount == 0)
			{
				new Task(delegate
				{
					this.lockAllGet = 1;
					// Filled apart and put in place when complete, so readers never see a
					// half-built roster.
					List<string> nickNameList = new List<string>();
					Dictionary<string, string> nickNameUserDic = new Dictionary<string, string>();
					List<string> userIdList = new List<string>();
					for (int j = 0; j < 100; j++)
					{
						int num = j;
						EOResponse eOResponse = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=" + num + "&pagesize=100");
						if (eOResponse.Status != 200)
						{
							continue;
						}
						JObject jObject = JObject.Parse(eOResponse.Content);
						IList<JToken> list = (IList<JToken>)jObject["content"];
						if (list.Count == 0)
						{
							break;
						}
						for (int k = 0; k < list.Count; k++)
						{
							string text = (string)list[k]["name"];
							long num2 = (long)list[k]["userId"];
							if (!nickNameUserDic.ContainsKey(string.Format("{0}", num2)))
							{
								nickNameList.Add(text);
								nickNameUserDic.Add(string.Format("{0}", num2), text);
								userIdList.Add(string.Format("{0}", num2));
							}
						}
					}
					this.liveClass.nickNameUserDic = nickNameUserDic;
					this.liveClass.nickNameList = nickNameList;
					this.liveClass.userIdList = userIdList;
					this.lockAllGet = 0;
				}).Start();
			}
		}

		public void updateSignList()
		{
			if (this.liveClass.signWindow.Visibility == Visibility.Visible)
			{
				// Fresh list instances are made on each call. The task below fills them and puts
				// them in place when done, so calls that overlap never fill the same lists.
				List<int> signStatusList = new List<int>();
				List<int> signOnlineList = new List<int>();
				List<string> signNickNameList = new List<string>();
				List<string> signUserIdList = new List<string>();
				new Task(delegate
				{
					for (int j = 0; j < 100; j++)
					{
						int num = j;
						EOResponse eOResponse = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=" + num + "&pagesize=100");
						if (eOResponse.Status != 200)
						{
							continue;
						}
						JObject jObject = JObject.Parse(eOResponse.Content);
						IList<JToken> list = (IList<JToken>)jObject["content"];
						if (list.Count == 0)
						{
							break;
						}
						for (int k = 0; k < list.Count; k++)
						{
							string text = (string)list[k]["name"];
							long num2 = (long)list[k]["userId"];
							signNickNameList.Add(text);
							signUserIdList.Add(string.Format("{0}", num2));
							signOnlineList.Add(0);
							signStatusList.Add(0);
						}
					}
					int l;
					for (l = 0; l < 200; l++)
					{
						EOResponse eOResponse2 = this.liveClass.eoBrowser.Get(this.serverUrl + "/mstliveclassroom/room/member/" + this.liveClass.currentRoomNum + "?pageNum=" + l + "&pageSize=50");
						if (eOResponse2.Status != 200)
						{
							continue;
						}
						if (eOResponse2.Content == "[]")
						{
							break;
						}
						IList<JToken> list2 = JArray.Parse(eOResponse2.Content);
						if (list2.Count == 0)
						{
							break;
						}
						for (int m = 0; m < list2.Count; m++)
						{
							long num3 = (long)list2[m]["userId"];
							string text2 = string.Concat(num3);
							int num4 = (int)list2[m]["role"];
							string text3 = (string)list2[m]["status"];
							if (num4 != 1 && text3 == "Online" && this.liveClass.roomAssistantUserId != text2)
							{
								int num5 = 0;
								while (num5 < signUserIdList.Count)
								{
									if (signUserIdList[num5] == text2)
									{
										signOnlineList[num5] = 1;
									}
									num5++;
								}
							}
						}
					}
					// Applies the saved check-in state: "Signed" becomes 1 and "unSigned" becomes
					// 2.
					for (l = 0; l < signUserIdList.Count; l++)
					{
						if (this.signnickNameUserDic.ContainsKey(signUserIdList[l]) && this.signnickNameUserDic[signUserIdList[l]] == "Signed")
						{
							signStatusList[l] = 1;
						}
						if (this.signnickNameUserDic.ContainsKey(signUserIdList[l]) && this.signnickNameUserDic[signUserIdList[l]] == "unSigned")
						{
							signStatusList[l] = 2;
						}
					}
					this.signStatusList = signStatusList;
					this.signOnlineList = signOnlineList;
					this.signNickNameList = signNickNameList;
					this.signUserIdList = signUserIdList;
					string text4 = string.Join(",", signNickNameList.ToArray());
					string text5 = string.Join(",", signOnlineList.ToArray());
					string text6 = string.Join(",", signStatusList.ToArray());
					EOBrowser.wrapEvalScript(this.liveClass.signWindow.webViewOuter, "window.initMemberOnline(" + JsonConvert.ToString(text4) + "," + JsonConvert.ToString(text5) + "," + JsonConvert.ToString(text6) + ")");
				}).Start();
			}
		}

		public void studentSigned(string userId)
		{
			this.signnickNameUserDic[string.Format("{0}", userId)] = "Signed";
			bool flag = false;
			for (int i = 0; i < this.signUserIdList.Count; i++)
			{
				if (this.signUserIdList[i] == userId)
				{
					this.signStatusList[i] = 1;
					flag = true;
				}
			}
			// An id missing from the current list triggers a full rebuild, which picks up the
			// "Signed" entry just added. Otherwise only the status string is sent.
			if (!flag)
			{
				this.updateSignList();
			}
			else
			{
				string text = string.Join(",", this.signStatusList.ToArray());
				// The status list holds only digits and commas, so plain quotes are enough here.
				EOBrowser.wrapEvalScript(this.liveClass.signWindow.webViewOuter, "window.updateMemberOnline(\"" + text + "\")");
			}
		}

		/// <summary>
		/// Ends a check-in round. Everyone still at 0 becomes 2 and is recorded as "unSigned", then
		/// the record is saved.
		/// </summary>
		public void timeoutSign()
		{
			for (int i = 0; i < this.signUserIdList.Count; i++)
			{
				if (this.signStatusList[i] == 0)
				{
					this.signStatusList[i] = 2;
					this.signnickNameUserDic[string.Format("{0}", this.signUserIdList[i])] = "unSigned";
				}
			}
			string text = string.Join(",", this.signStatusList.ToArray());
			EOBrowser.wrapEvalScript(this.liveClass.signWindow.webViewOuter, "window.updateMemberOnline(\"" + text + "\")");
			this.saveSignRecord();
		}

		/// <summary>
		/// Resets the statuses for a new round but keeps the student list.
		/// </summary>
		public void clearSignDic()
		{
			for (int i = 0; i < this.signStatusList.Count; i++)
			{
				this.signStatusList[i] = 0;
			}
			this.signnickNameUserDic.Clear();
		}

		public void saveSignRecord()
		{
			FileStream fileStream = null;
			StreamWriter streamWriter = null;
			string text = JObject.FromObject(this.signnickNameUserDic).ToString();
			// The name has the form "<year>_<month>_<day>-<classTimeId>signRec.txt" and is
			// relative to the working directory, giving one file per lesson per day.
			string path = string.Concat(new object[]
			{
				DateTime.Now.Year,
				"_",
				DateTime.Now.Month,
				"_",
				DateTime.Now.Day,
				"-",
				this.liveClass.classTimeId,
				"signRec.txt"
			});
			// Truncates an existing file so that a shorter JSON text leaves no old tail behind.
			if (File.Exists(path))
			{
				fileStream = new FileStream(path, FileMode.Truncate, FileAccess.Write);
			}
			else
			{
				fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
			}
			streamWriter = new StreamWriter(fileStream);
			streamWriter.BaseStream.Seek(0L, SeekOrigin.Begin);
			streamWriter.Write(text);
			streamWriter.Flush();
			streamWriter.Close();
			fileStream.Close();
		}

		/// <summary>
		/// Merges today's saved record for this lesson into signnickNameUserDic. An empty file adds
		/// nothing.
		/// </summary>
		public void readSignRecord()
		{
			FileStream fileStream = null;
			StreamReader streamReader = null;
			string path = string.Concat(new object[]
			{
				DateTime.Now.Year,
				"_",
				DateTime.Now.Month,
				"_",
				DateTime.Now.Day,
				"-",
				this.liveClass.classTimeId,
				"signRec.txt"
			});
			if (File.Exists(path))
			{
				fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
				streamReader = new StreamReader(fileStream);
				string text = streamReader.ReadToEnd();
				if (text != "")
				{
					JObject jObject = JObject.Parse(text);
					IEnumerator<KeyValuePair<string, JToken>> enumerator = jObject.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, JToken> current = enumerator.Current;
							this.signnickNameUserDic.Add(current.Key, current.Value.Value<string>());
						}
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
				}
				streamReader.Close();
				fileStream.Close();
			}
		}
	}
}
