using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace きふとりくん{
    static class Program{
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [STAThread]
        static void Main(){	       

            if (!PrevInstance()){
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());  
            }else{
                string myProcess = Process.GetCurrentProcess().ProcessName;
                Process[] myProcessesS = Process.GetProcessesByName(myProcess);
                //起動時刻を比べて前面に出すプロセスを選ぶ
                int frontIndex = 0;
                for (int i = 0; i < myProcessesS.Length - 1; i++)
                {
                    if (myProcessesS[i].StartTime > myProcessesS[i + 1].StartTime)
                    {
                        frontIndex = i + 1;
                    }
                }
                SetForegroundWindow(myProcessesS[frontIndex].MainWindowHandle);

            }
        } 

        public static bool PrevInstance(){
           //  自分自身の実行ファイル名を取得する
           string myProcess = Process.GetCurrentProcess().ProcessName;
    
           //  プロセス「myProcess」のプロセスオブジェクトを配列で取得する
           if (Process.GetProcessesByName(myProcess).Length > 1)
           {
              //  同一プロセス名が見つかったのでtrueを返す
              return true;
           }
    
           //  すでに起動していない場合はfalseを返す
           return false;
        }

    }
}
