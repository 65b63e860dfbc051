/*
 * Writes a number typed into a text field into a rules object and saves it. One listener handles
 * both the keyboard's Done action and the field losing focus. Each path maps empty text to 0,
 * keeps the previous value when the text does not parse as a 64-bit integer, hides the soft
 * keyboard, then starts the slate save on a thread-pool task without awaiting it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Tabs;
using Xamarin.Essentials;
using Google.Android.Material.FloatingActionButton;

using JallaTra.Core;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;

using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.Views.InputMethods;
using static Android.Views.View;
using Java.Util.Concurrent.Atomic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace JallaTra.Android {
	public class NFLQuickStackEditorListener : Java.Lang.Object, TextView.IOnEditorActionListener, IOnFocusChangeListener {

		NFLQuickStackRulesObject rules;

		public  NFLQuickStackEditorListener(NFLQuickStackRulesObject rules) {
		
			this.rules = rules;
		}

		public bool OnEditorAction(TextView v, global::Android.Views.InputMethods.ImeAction actionId, KeyEvent e) {
			var imm = InputMethodManager.FromContext(global::Android.App.Application.Context);

			if(actionId == global::Android.Views.InputMethods.ImeAction.Done) {
				// hide our Editor dialog
				global::Android.Util.Log.Debug("NFLQuickStackEditorListener", "textView Id: " + v.Id.ToString());
				if(v.Text == String.Empty) {
					rules.value = 0;
				} else {
					// For example "12" sets 12, while "1.5" or "abc" fail to parse and leave the
					// old value, yet the save below still runs.
					if(Int64.TryParse(v.Text, out var parsed)) rules.value = parsed;
				}
				imm.HideSoftInputFromWindow(v.WindowToken, 0);
				Task.Run(() => LHQManager.Manager.saveSlateData());
				return true;
			}
			// Every other action also returns true, so it is reported as handled.
			return true;
		}

		public void OnFocusChange(View v, bool hasFocus) {
			var imm = InputMethodManager.FromContext(global::Android.App.Application.Context);
			// Gaining focus needs no work; only losing it commits the text.
			if(hasFocus) {
				return;
			}
			// If here, the view has LOST its focus
			var tv = v as TextView;
			if(tv?.Text == string.Empty) {
				rules.value = 0;
				imm.HideSoftInputFromWindow(v.WindowToken,0);
				Task.Run(() => LHQManager.Manager.saveSlateData());
				return;
			}
			if(Int64.TryParse(tv.Text ?? throw new Java.Lang.Throwable("null pointer"), out var parsed)) rules.value = parsed;
			imm.HideSoftInputFromWindow(tv.WindowToken, 0);
			Task.Run(() => LHQManager.Manager.saveSlateData());
		}
	}
}
