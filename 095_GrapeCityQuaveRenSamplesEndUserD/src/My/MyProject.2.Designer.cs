using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;



// NOTE: This file is auto-generated; do not modify it directly.  To make changes,
// or if you encounter build errors in this file, go to the Project Designer
// (go to Project Properties or double-click the My Project node in
// Solution Explorer), and make changes on the Application tab.
//
namespace GrapeCity.QuaveRen.Samples.EndUserDesigner.My
{

	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	[global::Microsoft.VisualBasic.HideModuleName()]
	[global::System.CodeDom.Compiler.GeneratedCode("MyTemplate", "11.0.0.0")]
	internal sealed partial class MyProject
	{
		private static readonly MyProject.ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider = new MyProject.ThreadSafeObjectProvider<MyComputer>();
		
		private static readonly MyProject.ThreadSafeObjectProvider<MyApplication> m_AppObjectProvider = new MyProject.ThreadSafeObjectProvider<MyApplication>();
		
		private static readonly MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User>();
		
		private static readonly MyProject.ThreadSafeObjectProvider<MyProject.MyWebServices> m_MyWebServicesObjectProvider = new MyProject.ThreadSafeObjectProvider<MyProject.MyWebServices>();
		
		[HelpKeyword("My.Computer")]
		internal static MyComputer Computer
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				return m_ComputerObjectProvider.GetInstance;
			}
		}
		
		[HelpKeyword("My.Application")]
		internal static MyApplication Application
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				return m_AppObjectProvider.GetInstance;
			}
		}
		
		[HelpKeyword("My.User")]
		internal static global::Microsoft.VisualBasic.ApplicationServices.User User
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				return m_UserObjectProvider.GetInstance;
			}
		}
		
		[HelpKeyword("My.WebServices")]
		internal static MyProject.MyWebServices WebServices
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				return m_MyWebServicesObjectProvider.GetInstance;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[MyGroupCollection("System.Windows.Forms.Form", "Create__Instance__", "Dispose__Instance__", "My.MyProject.Forms")]
		internal sealed class MyForms
		{
			[global::System.ThreadStatic()]
			private static global::System.Collections.Hashtable m_FormBeingCreated;
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public EndUserDesigner m_EndUserDesigner;
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public override bool Equals(object o)
			{
				return base.Equals(RuntimeHelpers.GetObjectValue(o));
			}
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			internal new Type GetType()
			{
				return typeof(MyForms);
			}
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public override string ToString()
			{
				return base.ToString();
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			private static T Create__Instance__<T>(T Instance) where T : Form, new()
			{
				bool SetProjectError(Exception exception)
				{
					global::Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(exception);
					return true;
				}
				if ((object) Instance == null || Instance.IsDisposed)
				{
					if (m_FormBeingCreated != null)
					{
						if (m_FormBeingCreated.ContainsKey(typeof(T)))
						{
							throw new global::System.InvalidOperationException(global::Microsoft.VisualBasic.CompilerServices.Utils.GetResourceString("WinForms_RecursiveFormCreate", new string[]{}));
						}
					}
					else
					{
						m_FormBeingCreated = new global::System.Collections.Hashtable();
					}
					m_FormBeingCreated[typeof(T)] = null;
					try
					{
						return new T();
					}
					catch (global::System.Reflection.TargetInvocationException ex) when (SetProjectError(ex) && ex.InnerException != null)
					{
						string str = global::Microsoft.VisualBasic.CompilerServices.Utils.GetResourceString("WinForms_SeeInnerException", new string[]{ex.InnerException.Message});
						throw new global::System.InvalidOperationException(str, ex.InnerException);
					}
					finally
					{
						m_FormBeingCreated.Remove(typeof(T));
					}
				}
				else
				{
					return Instance;
				}
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			private void Dispose__Instance__<T>(ref T instance) where T : Form
			{
				instance.Dispose();
				instance = null;
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public MyForms()
			{
			}
			
			public EndUserDesigner EndUserDesigner
			{
				[global::System.Diagnostics.DebuggerHidden()]
				get
				{
					this.m_EndUserDesigner = Create__Instance__(this.m_EndUserDesigner);
					return this.m_EndUserDesigner;
				}
				[global::System.Diagnostics.DebuggerHidden()]
				set
				{
					if ((object) value == (object) this.m_EndUserDesigner)
					{
						return;
					}
					if (value != null)
					{
						throw new ArgumentException("Property can only be set to Nothing");
					}
					this.Dispose__Instance__(ref this.m_EndUserDesigner);
				}
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[MyGroupCollection("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
		internal sealed class MyWebServices
		{
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.DebuggerHidden()]
			public override bool Equals(object o)
			{
				return base.Equals(RuntimeHelpers.GetObjectValue(o));
			}
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.DebuggerHidden()]
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.DebuggerHidden()]
			internal new Type GetType()
			{
				return typeof(MyWebServices);
			}
			
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			[global::System.Diagnostics.DebuggerHidden()]
			public override string ToString()
			{
				return base.ToString();
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			private static T Create__Instance__<T>(T instance) where T : new()
			{
				if ((object) instance == null)
				{
					return new T();
				}
				else
				{
					return instance;
				}
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			private void Dispose__Instance__<T>(ref T instance)
			{
				instance = default(T);
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public MyWebServices()
			{
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Runtime.InteropServices.ComVisible(false)]
		internal sealed class ThreadSafeObjectProvider<T> where T : new()
		{
			[global::System.ThreadStatic()]
			private static T m_ThreadStaticValue;
			
			internal T GetInstance
			{
				[global::System.Diagnostics.DebuggerHidden()]
				get
				{
					if ((object) m_ThreadStaticValue == null)
					{
						m_ThreadStaticValue = new T();
					}
					return m_ThreadStaticValue;
				}
			}
			
			[global::System.Diagnostics.DebuggerHidden()]
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
			public ThreadSafeObjectProvider()
			{
			}
		}
	}
}
