/*
 * Static helpers that call Android APIs through Unity's Java bridge for values that UnityEngine
 * does not expose. Each call goes through processActivity, which fetches the current activity and
 * disposes the Java references after the callback returns; getPath turns a returned java.io.File
 * into an absolute path string. The API level, the target SDK and the four paths are cached in
 * static fields, where 0 or null means "not fetched yet", so a lookup that returns null is tried
 * again on the next access. The storage checks combine the API level, the mount state and a
 * permission query.
 */
using System;
using UnityEngine;

/// <summary>
/// UnityEngine.Androidが未提供の公開プロパティ/メソッド
/// </summary>
public static class AndroidUtil {
    private const int VERSION_CODE_K = 19;
    private const int VERSION_CODE_M = 23;
    /// <summary>
    /// Matches Android's PackageManager.PERMISSION_GRANTED value, which both permission query paths
    /// compare against.
    /// </summary>
    private const int PERMISSION_GRANTED = 0;

    private static string _internalFilesPath = null;
	private static string _internalCachePath = null;
	private static string _externalFilesPath = null;
	private static string _externalCachePath = null;
	private static int _apiLevel = 0;
	private static int _targetSdkVersion = 0;

	/// <summary>
	/// デバイスのAndroid APIレベルを取得します
	/// 基本OSバージョンが4.4の場合は19、5.0の場合は21、6.0の場合は23、7.0の場合は24,
	/// 7.1の場合は25です。
	/// </summary>
	public static int apiLevel {
		get {
			if (_apiLevel == 0) {
				using (var version = new AndroidJavaClass("android.os.Build$VERSION")) {
					_apiLevel = version.GetStatic<int> ("SDK_INT");
				}
			}
			return _apiLevel;
		}
	}

	/// <summary>
	/// アプリが準拠するAndroid SDKバージョンを取得します。
	/// </summary>
	public static int targetSdkVersion {
		get {
			if (_targetSdkVersion == 0) {
				// The lambda runs synchronously inside processActivity, so the field is set before
				// the getter returns.
				processActivity (activity => {
					using (var info = activity.Call<AndroidJavaObject> ("getApplicationInfo")) {
						_targetSdkVersion = info.Get<int> ("targetSdkVersion");
					}
				});
			}
			return _targetSdkVersion;
		}
	}

	/// <summary>
	/// 外部ストレージに書き込みできるか判定します
	/// APIレベル19以上の場合、常にtrueを返します
	/// APIレベル19未満の場合、マウント状態にあり、WRITE_EXTERNAL_STORAGEが許可されている場合はtrue、
	/// それ以外はfalseを返します。
	/// </summary>
	public static bool writeableExternalStorage {
		get {
			if (apiLevel >= VERSION_CODE_K) {
				return true;
			}
			if (getExternalStorageState () == AndroidExternalStorageState.MEDIA_MOUNTED && checkSelfPermission (AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 外部ストレージが読み込み可能か判定します
	/// APIレベル19以上の場合、常にtrueを返します
	/// APIレベル19未満の場合、マウント状態が"mounted"または"mounted_ro"にあり、
	/// WRITE_EXTERNAL_STORAGEが許可されている場合はtrue、それ以外はfalseを返します。
	/// </summary>
	public static bool readableExternalStorage {
		get {
			if (apiLevel >= VERSION_CODE_K) {
				return true;
			}
			string state = getExternalStorageState ();
			if (state == AndroidExternalStorageState.MEDIA_MOUNTED || state == AndroidExternalStorageState.MEDIA_MOUNTED_READ_ONLY) {
				if (checkSelfPermission (AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// アプリケーションの固有データ領域への絶対パスを取得します。
	/// </summary>
	public static string internalFilesPath {
		get {
			if (_internalFilesPath == null) {
				_internalFilesPath = getPath (activity => {
					return activity.Call<AndroidJavaObject> ("getFilesDir");
				});
			}
			return _internalFilesPath;
		}
	}

	/// <summary>
	/// アプリケーションの一時データ領域への絶対パスを取得します。
	/// </summary>
	public static string internalCachePath {
		get {
			if (_internalCachePath == null) {
				_internalCachePath = getPath (activity => {
					return activity.Call<AndroidJavaObject> ("getCacheDir");
				});
			}
			return _internalCachePath;
		}
	}

	/// <summary>
	/// アプリケーションの外部ストレージ上の固有データ領域への絶対パスを取得します。
	/// </summary>
	public static string externalFilesPath {
		get {
			// When external storage is not writeable, the call is skipped and null is returned
			// without caching, so a later access checks again.
			if (_externalFilesPath == null && writeableExternalStorage) {
				_externalFilesPath = getPath (activity => {
					return activity.Call<AndroidJavaObject> ("getExternalFilesDir", (object[]) null);
				});
			}
			return _externalFilesPath;
		}
	}

	/// <summary>
	/// アプリケーションの外部ストレージ上の一時データ領域への絶対パスを取得します。
	/// </summary>
	public static string externalCachePath {
		get {
			if (_externalCachePath == null && writeableExternalStorage) {
				_externalCachePath = getPath (activity => {
					return activity.Call<AndroidJavaObject> ("getExternalCacheDir");
				});
			}
			return _externalCachePath;
		}
	}

	/// <summary>
	/// 指定した許可可否を確認します。
	/// </summary>
	/// <returns><c>true</c>, 許可されている, <c>false</c> それ以外.</returns>
	/// <param name="permission">確認する許可.</param>
	public static bool checkSelfPermission (AndroidPermission permission) {
		// The enum name becomes the permission string; for example, WRITE_EXTERNAL_STORAGE becomes
		// "android.permission.WRITE_EXTERNAL_STORAGE".
		return checkSelfPermission ("android.permission." + permission.ToString());
	}
	public static bool checkSelfPermission (string permission) {
		bool result = false;
		// API 23 and above use the context's checkSelfPermission; older devices ask the
		// PackageManager for this app's package id.
		if (apiLevel >= VERSION_CODE_M) {
			processActivity (activity => {
				result = activity.Call<int> ("checkSelfPermission", permission) == PERMISSION_GRANTED;
			});
		} else {
			processActivity (activity => {
				using (var packageManager = activity.Call<AndroidJavaObject> ("getPackageManager")) {
					result = packageManager.Call<int> ("checkPermission", permission, Application.identifier) == PERMISSION_GRANTED;
				}
			});
		}
		return result;
	}

	/// <summary>
	/// 外部ストレージのマウント状態を取得します。
	/// </summary>
	public static string getExternalStorageState() {
		using (var environment = new AndroidJavaClass ("android.os.Environment")) {
			return environment.CallStatic<string> ("getExternalStorageState");
		}
	}

	/// <summary>
	/// The using blocks release both Java references after func returns, so func must not keep the
	/// activity object.
	/// </summary>
	private static void processActivity (Action<AndroidJavaObject> func) {
		using (var player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (var activity = player.GetStatic<AndroidJavaObject> ("currentActivity")) {
				func (activity);
			}
		}
	}

	private static string getPath (Func<AndroidJavaObject, AndroidJavaObject> func) {
		string path = null;
		processActivity (activity => {
			// A null File, such as an unavailable directory, leaves the path null.
			using (var file = func (activity)) {
				if (file != null) {
					path = file.Call<string> ("getAbsolutePath");
				}
			}
		});
		return path;
	}
}
