@echo off
rem Stand-in for the dock maker's updater tool: it copies the firmware image to a file that stands
rem for the dock's flash and writes OK to the result file. Usage: update.bat IMAGE RESULTFILE
if exist "%~2" del "%~2"
if not exist "%~1" exit /b 1
copy /y "%~1" "%~n1.flash" >nul || exit /b 1
echo OK>"%~2"
exit /b 0
