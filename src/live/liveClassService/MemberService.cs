/*
 * Loads a lesson's details and student roster over HTTP into the shared LiveClass, then keeps two
 * web views in step: a member window split into online and offline students, and a sign-in window
 * showing each student's online and sign status. getClassTime must run first, because it sets
 * courseId, the teacher and assistant ids and the role-based display names that the roster and
 * sign queries use. Roster and sign lists are rebuilt on background tasks and then assigned to the
 * fields as a whole. Results reach the pages through JavaScript calls built from comma-joined,
 * JSON-quoted strings. Sign results persist in a per-day, per-lesson JSON file in the current
 * directory, which the constructor prunes and saveSignRecord writes.
 */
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
	/// yet signed, 1 means signed and 2 means missed. signRecordDic maps a userId to "Signed"
	/// or "unSigned", and it is what gets saved to disk.
	/// </summary>
	public class MemberService
	{
		/// <summary>
		/// The shared lesson state: methods here read its roleType, ids and URLs, and write roster,
		/// teacher and status fields back into it.
		/// </summary>
		private LiveClass liveClass;

		/// <summary>
		/// Base URL for the room member queries. It is copied once in the constructor, so later
		/// changes to appConfig.ZBfwUrl are not seen.
		/// </summary>
		private string serverUrl = "";

		/// <summary>
		/// Set to 1 by updateAllLargeMemberList's task for the whole roster rebuild and back to 0
		/// after the swap. It is volatile so that reads in updateLargeMemberList see the latest
		/// value.
		/// </summary>
		private volatile int lockAllGet;

		/// <summary>
		/// The four sign lists are replaced whole by updateSignList's task and edited in place by
		/// studentSigned, timeoutSign and clearSignDic. Until the first rebuild they are empty, so
		/// those edits touch no rows.
		/// </summary>
		private List<int> signStatusList = new List<int>();

		private List<int> signOnlineList = new List<int>();

		private List<string> signNickNameList = new List<string>();

		private List<string> signUserIdList = new List<string>();

		public Dictionary<string, string> signRecordDic = new Dictionary<string, string>();

		public MemberService(LiveClass _liveClass)
		{
			this.liveClass = _liveClass;
			this.serverUrl = this.liveClass.appConfig.ZBfwUrl;
			// Any I/O error, such as a file in use, silently ends the cleanup and leaves the
			// remaining files; construction still succeeds.
			try
			{
				// Today's prefix has no zero padding, matching the names saveSignRecord writes.
				// For example, month 3 and day 7 give "_3_7".
				string datePrefix = string.Concat(new object[]
				{
					DateTime.Now.Year,
					"_",
					DateTime.Now.Month,
					"_",
					DateTime.Now.Day
				});
				string currentDirectory = Environment.CurrentDirectory;
				// Only the top level of the current directory is scanned. This is the directory
				// that the relative path in saveSignRecord resolves against.
				string[] files = Directory.GetFiles(currentDirectory);
				foreach (string file in files)
				{
					// Sign record files whose names lack today's prefix are deleted; today's files
					// for any lesson stay.
					if (file.EndsWith("signRec.txt") && !file.Contains(datePrefix))
					{
						File.Delete(file);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns 1 when the lesson has ended, after setting closeLevel to 5 and showing a modal
		/// dialog. It returns 0 otherwise, including when the request does not return 200; in that
		/// case no lesson fields are set.
		/// </summary>
		public int getClassTime()
		{
			// The six small and large roles use the live class-time endpoint; every other role
			// takes the one-to-one branch.
			if (this.liveClass.roleType == RoleType.smallStudent || this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeAssistant || this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.largeStudent)
			{
				// The record is merged before the request, so it loads even if the request fails.
				// readSignRecord uses Dictionary.Add, so calling this again without clearing
				// signRecordDic throws when the file holds a key that is already present.
				this.readSignRecord();
				EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZBKCIUrl + "/wxs/" + this.liveClass.schoolId + "/live/classtimes/" + this.liveClass.classTimeId);
				if (response.Status == 200)
				{
					JObject classTime = JObject.Parse(response.Content);
					int teacherId = (int)classTime["teacher"]["id"];
					string teacherName = (string)classTime["teacher"]["name"];
					// When the teacher has no name, the account string is used; if both are
					// missing, teacherName stays null.
					if (teacherName == null)
					{
						teacherName = (string)classTime["teacher"]["account"];
					}
					int courseId = (int)classTime["liveCourse"]["id"];
					int statusCode = (int)classTime["liveClassTimeStatus"]["code"];
					// Status code 1 maps to class status 0 and code 2 to class status 1, both on
					// the main window (teacher roles only) and in serviceClassStatus. Any other
					// code ends the lesson.
					if (statusCode == 1)
					{
						if (this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeTeacher)
						{
							((MainWindow)Application.Current.MainWindow).mainService.setClassStatus(0);
						}
						this.liveClass.serviceClassStatus = 0;
					}
					else if (statusCode == 2)
					{
						if (this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeTeacher)
						{
							((MainWindow)Application.Current.MainWindow).mainService.setClassStatus(1);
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
					// The int id becomes its decimal string, e.g. 42 gives "42", the same form the
					// roster keys use.
					this.liveClass.roomTeacherUserId = string.Concat(teacherId);
					this.liveClass.liveService.setTeacherUserId(this.liveClass.roomTeacherUserId);
					this.liveClass.roomTeacherNickName = teacherName;
					this.liveClass.courseId = courseId;
					if (this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeTeacher)
					{
						this.liveClass.selfNickName = teacherName;
					}
					// The assistant id is optional: a missing key skips it, and a failed
					// conversion is swallowed, leaving roomAssistantUserId unchanged.
					if (classTime["assistantTeacher"] != null)
					{
						try
						{
							this.liveClass.roomAssistantUserId = (string)classTime["assistantTeacher"]["id"];
						}
						catch (Exception)
						{
						}
					}
					// Here the name is read without that guard, so a missing assistantTeacher
					// entry makes this line throw for assistant roles.
					if (this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.largeAssistant)
					{
						this.liveClass.selfNickName = (string)classTime["assistantTeacher"]["name"];
					}
				}
			}
			else
			{
				// The one-to-one branch reads different field names, and it neither sets courseId
				// nor calls setTeacherUserId.
				EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.YvyUrl + "/wxs/" + this.liveClass.schoolId + "/onevone/classtimes/" + this.liveClass.classTimeId);
				if (response.Status == 200)
				{
					JObject classTime = JObject.Parse(response.Content);
					int teacherId = (int)classTime["oneVOneTeacher"]["id"];
					string teacherName = (string)classTime["oneVOneTeacher"]["name"];
					int statusCode = (int)classTime["status"]["code"];
					if (statusCode == 1)
					{
						if (this.liveClass.roleType == RoleType.otoTeacher)
						{
							((MainWindow)Application.Current.MainWindow).mainService.setClassStatus(0);
						}
						this.liveClass.serviceClassStatus = 0;
					}
					else if (statusCode == 2)
					{
						if (this.liveClass.roleType == RoleType.otoTeacher)
						{
							((MainWindow)Application.Current.MainWindow).mainService.setClassStatus(1);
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
					this.liveClass.roomTeacherUserId = string.Concat(teacherId);
					this.liveClass.roomTeacherNickName = teacherName;
					int studentUserId = (int)classTime["oneVOneStudent"]["userId"];
					string studentName = (string)classTime["oneVOneStudent"]["name"];
					// The single student's name is appended to nickNameList only; nickNameUserDic
					// and userIdList get no entry.
					this.liveClass.nickNameList.Add(studentName);
					if (this.liveClass.roleType == RoleType.otoTeacher)
					{
						this.liveClass.selfNickName = teacherName;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Repeats getClassTime's status check without a dialog or log, returning 1 when the code
		/// is neither 1 nor 2. A non-200 response counts as not closed and returns 0.
		/// </summary>
		public int getClassTimeClosed()
		{
			if (this.liveClass.roleType == RoleType.smallStudent || this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.smallTeacher || this.liveClass.roleType == RoleType.largeAssistant || this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.largeStudent)
			{
				EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZBKCIUrl + "/wxs/" + this.liveClass.schoolId + "/live/classtimes/" + this.liveClass.classTimeId);
				if (response.Status == 200)
				{
					int statusCode = (int)JObject.Parse(response.Content)["liveClassTimeStatus"]["code"];
					if (statusCode != 1 && statusCode != 2)
					{
						this.liveClass.closeLevel = 5;
						return 1;
					}
				}
			}
			else
			{
				EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.YvyUrl + "/wxs/" + this.liveClass.schoolId + "/onevone/classtimes/" + this.liveClass.classTimeId);
				if (response.Status == 200)
				{
					int statusCode = (int)JObject.Parse(response.Content)["status"]["code"];
					if (statusCode != 1 && statusCode != 2)
					{
						// Unlike the live branch, this branch returns 1 without setting
						// closeLevel.
						return 1;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Fills the shared roster lists for small and large classes; other roles add nothing.
		/// </summary>
		public void getClassStudents()
		{
			if (this.liveClass.roleType == RoleType.smallStudent || this.liveClass.roleType == RoleType.smallAssistant || this.liveClass.roleType == RoleType.smallTeacher)
			{
				// Small classes fetch only the first page of six students. nickNameUserDic is
				// cleared first, but nickNameList and userIdList are appended to.
				EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=0&pagesize=6");
				if (response.Status == 200)
				{
					this.liveClass.nickNameUserDic.Clear();
					IList<JToken> students = (IList<JToken>)JObject.Parse(response.Content)["content"];
					for (int i = 0; i < students.Count; i++)
					{
						string name = (string)students[i]["name"];
						long userId = (long)students[i]["userId"];
						// A userId repeated in the response is skipped, so each id is added once.
						if (this.liveClass.nickNameUserDic.ContainsKey(string.Format("{0}", userId)))
						{
							continue;
						}
						this.liveClass.nickNameList.Add(name);
						this.liveClass.nickNameUserDic.Add(string.Format("{0}", userId), name);
						this.liveClass.userIdList.Add(string.Format("{0}", userId));
					}
					// Pads the roster to six seats with placeholder names under two-digit ids. For
					// example, with four ids in userIdList, j runs 4 and 5 and adds "04" and "05".
					for (int j = this.liveClass.userIdList.Count; j < 6; j++)
					{
						this.liveClass.nickNameList.Add("学生");
						this.liveClass.nickNameUserDic.Add(string.Format("{0:00}", j), "学生");
						this.liveClass.userIdList.Add(string.Format("{0:00}", j));
					}
				}
				// This branch is also reached when the request failed. It adds six placeholders
				// under ids 10000000 to 10000005.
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
			// Large classes read up to 100 pages of 100 and stop at the first empty page; a failed
			// page is skipped and the next one tried. Only nickNameList is cleared, so ids already
			// in nickNameUserDic are skipped and keep their old entries in the map and userIdList.
			if (this.liveClass.roleType == RoleType.largeTeacher || this.liveClass.roleType == RoleType.largeAssistant)
			{
				this.liveClass.nickNameList.Clear();
				for (int page = 0; page < 100; page++)
				{
					EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=" + page + "&pagesize=100");
					if (response.Status == 200)
					{
						IList<JToken> students = (IList<JToken>)JObject.Parse(response.Content)["content"];
						if (students.Count == 0)
						{
							break;
						}
						for (int m = 0; m < students.Count; m++)
						{
							string name = (string)students[m]["name"];
							long userId = (long)students[m]["userId"];
							if (this.liveClass.nickNameUserDic.ContainsKey(string.Format("{0}", userId)))
							{
								continue;
							}
							this.liveClass.nickNameList.Add(name);
							this.liveClass.nickNameUserDic.Add(string.Format("{0}", userId), name);
							this.liveClass.userIdList.Add(string.Format("{0}", userId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the known nickname, or the id itself when unknown. updateLargeMemberList
		/// compares the result with the id to drop members outside the roster.
		/// </summary>
		public string transNickName(string userId)
		{
			if (this.liveClass.nickNameUserDic.ContainsKey(userId))
			{
				return this.liveClass.nickNameUserDic[userId];
			}
			return userId;
		}

		/// <summary>
		/// Sends the whole roster to the member page as one list. Names and ids are comma-joined in
		/// matching order and JSON-quoted, e.g. ids "7","9" with names A and B give
		/// addMemberAll("A,B","7,9").
		/// </summary>
		public void showAllMember()
		{
			List<string> nickNames = new List<string>();
			List<string> userIds = new List<string>();
			foreach (string item in this.liveClass.userIdList)
			{
				userIds.Add(item);
			}
			for (int i = 0; i < userIds.Count; i++)
			{
				nickNames.Add(this.transNickName(userIds[i]));
			}
			string names = string.Join(",", nickNames.ToArray());
			string ids = string.Join(",", userIds.ToArray());
			EOBrowser.wrapEvalScript(this.liveClass.memberWindow.webViewOuter, "window.addMemberAll(" + JsonConvert.ToString(names) + "," + JsonConvert.ToString(ids) + ")");
		}

		/// <summary>
		/// Runs only while the member window is visible and no rebuild holds lockAllGet. The roster
		/// is copied on the calling thread, then the task pages the room members and moves each
		/// matching id from the offline copy to the online list.
		/// </summary>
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
				List<string> activeNickNameList = new List<string>();
				List<string> activeUserIdList = new List<string>();
				List<string> offNickNameList = new List<string>();
				List<string> offUserIdList = new List<string>();
				foreach (string item in this.liveClass.userIdList)
				{
					offUserIdList.Add(item);
				}
				new Task(delegate
				{
					// Reads up to 200 pages of 50. A non-200 reply, an "[]" body or an empty array
					// ends paging.
					for (int page = 0; page < 200; page++)
					{
						EOResponse response = this.liveClass.eoBrowser.Get(this.serverUrl + "/mstliveclassroom/room/member/" + this.liveClass.currentRoomNum + "?pageNum=" + page + "&pageSize=50");
						if (response.Status != 200)
						{
							break;
						}
						if (response.Content == "[]")
						{
							break;
						}
						IList<JToken> members = JArray.Parse(response.Content);
						if (members.Count == 0)
						{
							break;
						}
						for (int k = 0; k < members.Count; k++)
						{
							long id = (long)members[k]["userId"];
							string userId = string.Concat(id);
							int role = (int)members[k]["role"];
							string status = (string)members[k]["status"];
							// Skips members with role 1, any status other than "Online", and the
							// room assistant.
							if (role == 1 || !(status == "Online") || !(this.liveClass.roomAssistantUserId != userId))
							{
								continue;
							}
							// Online members missing from the roster are dropped, because
							// transNickName echoes unknown ids back.
							string nickName = this.transNickName(userId);
							if (nickName == userId)
							{
								continue;
							}
							// This linear check adds an id listed on two pages only once.
							bool found = false;
							for (int l = 0; l < activeUserIdList.Count; l++)
							{
								if (activeUserIdList[l] == userId)
								{
									found = true;
								}
							}
							if (!found)
							{
								activeNickNameList.Add(this.transNickName(userId));
								activeUserIdList.Add(userId);
								offUserIdList.Remove(userId);
							}
						}
					}
					// The online list is sent first, then what remains in offUserIdList is sent
					// through addMemberAll.
					string names = string.Join(",", activeNickNameList.ToArray());
					string userIds = string.Join(",", activeUserIdList.ToArray());
					EOBrowser.wrapEvalScript(this.liveClass.memberWindow.webViewOuter, "window.addMemberOnline(" + JsonConvert.ToString(names) + "," + JsonConvert.ToString(userIds) + ")");
					for (int m = 0; m < offUserIdList.Count; m++)
					{
						offNickNameList.Add(this.transNickName(offUserIdList[m]));
					}
					names = string.Join(",", offNickNameList.ToArray());
					userIds = string.Join(",", offUserIdList.ToArray());
					EOBrowser.wrapEvalScript(this.liveClass.memberWindow.webViewOuter, "window.addMemberAll(" + JsonConvert.ToString(names) + "," + JsonConvert.ToString(userIds) + ")");
				}).Start();
			}
		}

		/// <summary>
		/// Rebuilds the large-class roster from scratch on a background task, either while the
		/// member window is visible or unconditionally when timerCount is 0. Failed pages are
		/// skipped and duplicate ids are dropped.
		/// </summary>
		public void updateAllLargeMemberList(int timerCount)
		{
			if (this.liveClass.memberWindow.Visibility == Visibility.Visible || timerCount == 0)
			{
				new Task(delegate
				{
					// The flag is set inside the task, so an updateLargeMemberList call made
					// before this line runs still proceeds.
					this.lockAllGet = 1;
					// Filled apart and put in place when complete, so readers never see a
					// half-built roster.
					List<string> nickNameList = new List<string>();
					Dictionary<string, string> nickNameUserDic = new Dictionary<string, string>();
					List<string> userIdList = new List<string>();
					for (int page = 0; page < 100; page++)
					{
						EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=" + page + "&pagesize=100");
						if (response.Status != 200)
						{
							continue;
						}
						IList<JToken> students = (IList<JToken>)JObject.Parse(response.Content)["content"];
						if (students.Count == 0)
						{
							break;
						}
						for (int k = 0; k < students.Count; k++)
						{
							string name = (string)students[k]["name"];
							long userId = (long)students[k]["userId"];
							if (!nickNameUserDic.ContainsKey(string.Format("{0}", userId)))
							{
								nickNameList.Add(name);
								nickNameUserDic.Add(string.Format("{0}", userId), name);
								userIdList.Add(string.Format("{0}", userId));
							}
						}
					}
					// The three fields are assigned one after another, and lockAllGet returns to 0
					// only after all three are set.
					this.liveClass.nickNameUserDic = nickNameUserDic;
					this.liveClass.nickNameList = nickNameList;
					this.liveClass.userIdList = userIdList;
					this.lockAllGet = 0;
				}).Start();
			}
		}

		/// <summary>
		/// Does nothing while the sign window is hidden. Otherwise it loads every student with
		/// online 0 and status 0, marks online members, applies the saved states, stores the lists
		/// in the fields and calls initMemberOnline.
		/// </summary>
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
					for (int page = 0; page < 100; page++)
					{
						EOResponse response = this.liveClass.eoBrowser.Get(this.liveClass.appConfig.ZbxsUrl + "/wxs/" + this.liveClass.schoolId + "/live/allstudents?livecourseid=" + this.liveClass.courseId + "&pagenum=" + page + "&pagesize=100");
						if (response.Status != 200)
						{
							continue;
						}
						IList<JToken> students = (IList<JToken>)JObject.Parse(response.Content)["content"];
						if (students.Count == 0)
						{
							break;
						}
						// Unlike the roster methods, this loop has no duplicate check, so an id
						// returned twice gets two rows.
						for (int k = 0; k < students.Count; k++)
						{
							string name = (string)students[k]["name"];
							long userId = (long)students[k]["userId"];
							signNickNameList.Add(name);
							signUserIdList.Add(string.Format("{0}", userId));
							signOnlineList.Add(0);
							signStatusList.Add(0);
						}
					}
					int l;
					// Reads up to 200 pages of 50 room members. A non-200 page is skipped rather
					// than ending the loop; an "[]" body or an empty array ends it.
					for (l = 0; l < 200; l++)
					{
						EOResponse response = this.liveClass.eoBrowser.Get(this.serverUrl + "/mstliveclassroom/room/member/" + this.liveClass.currentRoomNum + "?pageNum=" + l + "&pageSize=50");
						if (response.Status != 200)
						{
							continue;
						}
						if (response.Content == "[]")
						{
							break;
						}
						IList<JToken> members = JArray.Parse(response.Content);
						if (members.Count == 0)
						{
							break;
						}
						for (int m = 0; m < members.Count; m++)
						{
							long id = (long)members[m]["userId"];
							string userId = string.Concat(id);
							int role = (int)members[m]["role"];
							string status = (string)members[m]["status"];
							// Uses the same filter as the member window. Every row carrying the id
							// is marked online.
							if (role != 1 && status == "Online" && this.liveClass.roomAssistantUserId != userId)
							{
								int index = 0;
								while (index < signUserIdList.Count)
								{
									if (signUserIdList[index] == userId)
									{
										signOnlineList[index] = 1;
									}
									index++;
								}
							}
						}
					}
					// Saved states replace the initial 0: "Signed" gives 1 and "unSigned" gives 2;
					// a missing entry or any other value keeps 0.
					for (l = 0; l < signUserIdList.Count; l++)
					{
						if (this.signRecordDic.ContainsKey(signUserIdList[l]) && this.signRecordDic[signUserIdList[l]] == "Signed")
						{
							signStatusList[l] = 1;
						}
						if (this.signRecordDic.ContainsKey(signUserIdList[l]) && this.signRecordDic[signUserIdList[l]] == "unSigned")
						{
							signStatusList[l] = 2;
						}
					}
					this.signStatusList = signStatusList;
					this.signOnlineList = signOnlineList;
					this.signNickNameList = signNickNameList;
					this.signUserIdList = signUserIdList;
					// Example: students A, B and C, with B online and A recorded as Signed, give
					// "A,B,C", "0,1,0" and "1,0,0".
					string names = string.Join(",", signNickNameList.ToArray());
					string online = string.Join(",", signOnlineList.ToArray());
					string statuses = string.Join(",", signStatusList.ToArray());
					EOBrowser.wrapEvalScript(this.liveClass.signWindow.webViewOuter, "window.initMemberOnline(" + JsonConvert.ToString(names) + "," + JsonConvert.ToString(online) + "," + JsonConvert.ToString(statuses) + ")");
				}).Start();
			}
		}

		/// <summary>
		/// When the id is in signUserIdList, its row is set to 1 and only the status string is
		/// sent. Otherwise updateSignList rebuilds the view and picks up the new "Signed" entry; if
		/// the sign window is hidden, that rebuild does nothing, but the entry stays in
		/// signRecordDic.
		/// </summary>
		public void studentSigned(string userId)
		{
			this.signRecordDic[string.Format("{0}", userId)] = "Signed";
			bool found = false;
			for (int i = 0; i < this.signUserIdList.Count; i++)
			{
				if (this.signUserIdList[i] == userId)
				{
					this.signStatusList[i] = 1;
					found = true;
				}
			}
			if (!found)
			{
				this.updateSignList();
			}
			else
			{
				string statusText = string.Join(",", this.signStatusList.ToArray());
				// The status string holds only digits and commas, so it goes inside plain quotes
				// without JSON escaping.
				EOBrowser.wrapEvalScript(this.liveClass.signWindow.webViewOuter, "window.updateMemberOnline(\"" + statusText + "\")");
			}
		}

		/// <summary>
		/// Ends a sign-in round: each row still at 0 becomes 2 and is recorded as "unSigned", while
		/// rows at 1 or 2 keep their state. The page is updated before the dictionary is saved.
		/// </summary>
		public void timeoutSign()
		{
			for (int i = 0; i < this.signUserIdList.Count; i++)
			{
				if (this.signStatusList[i] == 0)
				{
					this.signStatusList[i] = 2;
					this.signRecordDic[string.Format("{0}", this.signUserIdList[i])] = "unSigned";
				}
			}
			string statusText = string.Join(",", this.signStatusList.ToArray());
			EOBrowser.wrapEvalScript(this.liveClass.signWindow.webViewOuter, "window.updateMemberOnline(\"" + statusText + "\")");
			this.saveSignRecord();
		}

		/// <summary>
		/// Resets every row to 0 and empties signRecordDic in memory only; the page and the saved
		/// file do not change here.
		/// </summary>
		public void clearSignDic()
		{
			for (int i = 0; i < this.signStatusList.Count; i++)
			{
				this.signStatusList[i] = 0;
			}
			this.signRecordDic.Clear();
		}

		/// <summary>
		/// Writes signRecordDic as a JSON object to a file named from today's year, month and day,
		/// a dash, classTimeId and "signRec.txt". readSignRecord and the constructor's cleanup use
		/// the same pattern.
		/// </summary>
		public void saveSignRecord()
		{
			FileStream fileStream = null;
			StreamWriter streamWriter = null;
			string record = JObject.FromObject(this.signRecordDic).ToString();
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
			// An existing file is truncated so that a shorter record leaves no tail of the old
			// one; otherwise a new file is created.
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
			streamWriter.Write(record);
			streamWriter.Flush();
			// Closing the writer also closes fileStream. Exceptions from these file calls are not
			// caught here, so they reach the caller.
			streamWriter.Close();
			fileStream.Close();
		}

		/// <summary>
		/// Merges today's saved record for this lesson into signRecordDic. An empty file adds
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
			// When no file exists, nothing is merged.
			if (File.Exists(path))
			{
				fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
				streamReader = new StreamReader(fileStream);
				string record = streamReader.ReadToEnd();
				if (record != "")
				{
					// The text must be a JSON object, and each value is converted to a string. For
					// example, {"7":"Signed"} adds key "7" with value "Signed".
					JObject jObject = JObject.Parse(record);
					IEnumerator<KeyValuePair<string, JToken>> enumerator = jObject.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, JToken> current = enumerator.Current;
							// Add throws on a key already in signRecordDic, which ends the merge
							// and propagates to the caller.
							this.signRecordDic.Add(current.Key, current.Value.Value<string>());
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
